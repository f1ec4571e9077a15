/*
 * Implements create, read, list, update and delete for customer contacts over the CustomerContact
 * repository, and checks the parent Customer through a second repository on create. Every method
 * logs on entry, queries without tracking and returns a Response whose IsSuccess flag carries the
 * outcome. A missing record gives IsSuccess false with a message rather than an exception.
 * Entities and DTOs are converted with AutoMapper, and listing projects straight from the query so
 * only the mapped columns are read.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Crm.Services.Customers
{
    public class CustomerContactService : ICustomerContactService
    {
        private readonly IRepository<CustomerContact> _customerContactRepository;
        private readonly IRepository<Customer> _customerRepository;
        private readonly ILogger<CustomerContactService> _logger;
        private readonly IMapper _mapper;

        public CustomerContactService(
            IRepository<CustomerContact> customerContactRepository,
            IRepository<Customer> customerRepository,
            ILogger<CustomerContactService> logger,
            IMapper mapper)
        {
            _customerContactRepository = customerContactRepository;
            _customerRepository = customerRepository;
            _logger = logger;
            _mapper = mapper;
        }

        public async Task<Response<CreateCustomerContactResDto>> CreateCustomerContactAsync(CreateCustomerContactReqDto request)
        {
            _logger.LogInformation($"{nameof(CreateCustomerContactAsync)} Method Running");

            // This is only an existence check: the customer is read untracked and not used
            // further, so a contact is never created for an unknown CustomerId.
            var customer = await _customerRepository.TableNoTracking
                .FirstOrDefaultAsync(c => c.Id == request.CustomerId);

            if (customer == null)
            {
                return new Response<CreateCustomerContactResDto>
                {
                    IsSuccess = false,
                    Message = "Customer not found.",
                    Result = null
                };
            }

            // Mapping happens after the check, so nothing is built for a rejected request. The
            // response DTO is mapped from the same entity after Add returns, so its Id and
            // CreatedDate are whatever the entity holds at that point.
            var customerContact = _mapper.Map<CustomerContact>(request);
            await _customerContactRepository.Add(customerContact);

            _logger.LogInformation($"{nameof(CreateCustomerContactAsync)} {ApplicationConstants.METHOD_EXECUTED} - CustomerContact created with ID: {customerContact.Id}");

            return new Response<CreateCustomerContactResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateCustomerContactResDto>(customerContact)
            };
        }

        public async Task<Response<GetCustomerContactResDto>> GetCustomerContactByIdAsync(long id)
        {
            _logger.LogInformation($"{nameof(GetCustomerContactByIdAsync)} Method Running");

            // Include loads ContactType together with the contact, so it is available to the
            // mapping into GetCustomerContactResDto.
            var customerContact = await _customerContactRepository.TableNoTracking
                .Include(cc => cc.ContactType)
                .FirstOrDefaultAsync(cc => cc.Id == id);

            if (customerContact == null)
            {
                return new Response<GetCustomerContactResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            return new Response<GetCustomerContactResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = _mapper.Map<GetCustomerContactResDto>(customerContact)
            };
        }

        public async Task<Response<ResponseListDto<GetCustomerContactListResDto>>> GetCustomerContactsAsync(GetCustomerContactListReqDto request)
        {
            _logger.LogInformation($"{nameof(GetCustomerContactsAsync)} Method Running");

            var result = new ResponseListDto<GetCustomerContactListResDto>();

            // Each filter carries a HasValue condition, so only the values the caller supplied
            // constrain the query. For example, CustomerId 12 with IsActive null returns every
            // contact of customer 12, active or not.
            var query = _customerContactRepository.TableNoTracking
                .Include(cc => cc.ContactType)
                .WhereIf(request.CustomerId.HasValue, cc => cc.CustomerId == request.CustomerId!.Value)
                .WhereIf(request.ContactTypeId.HasValue, cc => cc.ContactTypeId == request.ContactTypeId!.Value)
                .WhereIf(request.IsPrimary.HasValue, cc => cc.IsPrimary == request.IsPrimary!.Value)
                .WhereIf(request.IsActive.HasValue, cc => cc.IsActive == request.IsActive!.Value);

            // The count runs on the filtered query before sorting and paging, so it is the total
            // across all pages. For example, 47 matches with PageSize 10 gives totalCount 47,
            // while Items holds at most 10.
            var totalCount = await query.CountAsync();

            // SortBy falls back to "Id" only so that a non-null column name is passed; the negated
            // SortOrder flag is passed as the direction argument.
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy ?? "Id", !request.SortOrder);

            // ProjectTo turns the mapping into the SQL select, so the page is shaped in the
            // database rather than after full entities are loaded.
            result.Items = await query.PageBy(request.PageNumber, request.PageSize)
                .ProjectTo<GetCustomerContactListResDto>(_mapper.ConfigurationProvider)
                .ToListAsync();
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "");

            _logger.LogInformation($"{nameof(GetCustomerContactsAsync)} Method Executed");

            return new Response<ResponseListDto<GetCustomerContactListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<bool>> UpdateCustomerContactAsync(long id, UpdateCustomerContactReqDto request)
        {
            _logger.LogInformation($"{nameof(UpdateCustomerContactAsync)} Method Running");

            // The entity is read untracked and then written back through Update after the request
            // is mapped onto it.
            var customerContact = await _customerContactRepository.TableNoTracking
                .FirstOrDefaultAsync(cc => cc.Id == id);

            if (customerContact == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Mapping onto the existing instance keeps its Id and overwrites the fields the
            // request carries, including IsActive, which defaults to true when the body omits it.
            // The update DTO has no CustomerId, so the contact stays with its customer.
            _mapper.Map(request, customerContact);
            await _customerContactRepository.Update(customerContact);

            _logger.LogInformation($"{nameof(UpdateCustomerContactAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        public async Task<Response<bool>> DeleteCustomerContactAsync(long id)
        {
            _logger.LogInformation($"{nameof(DeleteCustomerContactAsync)} Method Running");

            // The contact is looked up first so that a missing id returns a Not Found response
            // with Result false instead of reaching Delete.
            var customerContact = await _customerContactRepository.TableNoTracking
                .FirstOrDefaultAsync(cc => cc.Id == id);

            if (customerContact == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _customerContactRepository.Delete(customerContact);

            _logger.LogInformation($"{nameof(DeleteCustomerContactAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
