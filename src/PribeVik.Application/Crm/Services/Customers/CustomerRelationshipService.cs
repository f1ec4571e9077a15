/*
 * Creates, reads, lists, updates and deletes customer relationship records through the generic
 * repositories, using AutoMapper to move data between request DTOs, entities and response DTOs.
 * Every method logs when it starts. A missing record or invalid input comes back as a Response
 * with IsSuccess false and a message, not as an exception. Reads use TableNoTracking; writes go
 * through the repository's Add, Update or Delete. The list method filters, counts, sorts, pages
 * and projects in that order, so the count covers all matches rather than one page.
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
using System;
using System.Linq;
using System.Threading.Tasks;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Crm.Services.Customers
{
    /// <summary>
    /// Holds no state between calls beyond the injected repositories, logger and mapper, so each
    /// method stands on its own.
    /// </summary>
    public class CustomerRelationshipService : ICustomerRelationshipService
    {
        private readonly IRepository<CustomerRelationship> _customerRelationshipRepository;
        private readonly IRepository<Customer> _customerRepository;
        private readonly ILogger<CustomerRelationshipService> _logger;
        private readonly IMapper _mapper;

        public CustomerRelationshipService(
            IRepository<CustomerRelationship> customerRelationshipRepository,
            IRepository<Customer> customerRepository,
            ILogger<CustomerRelationshipService> logger,
            IMapper mapper)
        {
            _customerRelationshipRepository = customerRelationshipRepository;
            _customerRepository = customerRepository;
            _logger = logger;
            _mapper = mapper;
        }

        public async Task<Response<CreateCustomerRelationshipResDto>> CreateCustomerRelationshipAsync(CreateCustomerRelationshipReqDto request)
        {
            _logger.LogInformation($"{nameof(CreateCustomerRelationshipAsync)} Method Running");

            // Only checks that the customer exists; the loaded customer is not used further, and
            // no-tracking keeps it out of the change tracker.
            var customer = await _customerRepository.TableNoTracking
                .FirstOrDefaultAsync(c => c.Id == request.CustomerId);
            
            // The customer check runs before the name check, so a request with a bad CustomerId
            // and an empty name reports "Customer not found." first.
            if (customer == null)
            {
                return new Response<CreateCustomerRelationshipResDto>
                {
                    IsSuccess = false,
                    Message = "Customer not found.",
                    Result = null
                };
            }

            // IsNullOrEmpty lets a whitespace-only name such as " " through.
            if (string.IsNullOrEmpty(request.RelatedPersonName))
            {
                return new Response<CreateCustomerRelationshipResDto>
                {
                    IsSuccess = false,
                    Message = "Related person name is required.",
                    Result = null
                };
            }

            // The entity is built entirely from the request by the mapper; any field the mapping
            // leaves out keeps its default.
            var customerRelationship = _mapper.Map<CustomerRelationship>(request);

            await _customerRelationshipRepository.Add(customerRelationship);

            // The Id logged here and mapped into the response is read from the entity after Add
            // has completed.
            _logger.LogInformation($"{nameof(CreateCustomerRelationshipAsync)} {ApplicationConstants.METHOD_EXECUTED} - CustomerRelationship created with ID: {customerRelationship.Id}");

            return new Response<CreateCustomerRelationshipResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateCustomerRelationshipResDto>(customerRelationship)
            };
        }

        public async Task<Response<GetCustomerRelationshipResDto>> GetCustomerRelationshipByIdAsync(long id)
        {
            _logger.LogInformation($"{nameof(GetCustomerRelationshipByIdAsync)} Method Running");

            // Customer and RelationshipType are included so the mapper can fill response fields
            // from those related rows.
            var customerRelationship = await _customerRelationshipRepository.TableNoTracking
                .Include(cr => cr.Customer)
                .Include(cr => cr.RelationshipType)
                .FirstOrDefaultAsync(cr => cr.Id == id);
                
            // An unknown id gives IsSuccess false with a null Result, so callers must check
            // IsSuccess before reading Result.
            if (customerRelationship == null)
            {
                return new Response<GetCustomerRelationshipResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var customerRelationshipDto = _mapper.Map<GetCustomerRelationshipResDto>(customerRelationship);

            return new Response<GetCustomerRelationshipResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = customerRelationshipDto
            };
        }

        public async Task<Response<ResponseListDto<GetCustomerRelationshipListResDto>>> GetCustomerRelationshipsAsync(GetCustomerRelationshipListReqDto request)
        {
            _logger.LogInformation($"{nameof(GetCustomerRelationshipsAsync)} Method Running");
            
            var result = new ResponseListDto<GetCustomerRelationshipListResDto>();

            // Each filter receives its own HasValue test as its condition, so a request with
            // CustomerId 5 and the other two fields null is meant to filter on CustomerId alone.
            var query = _customerRelationshipRepository.TableNoTracking
                .Include(cr => cr.Customer)
                .Include(cr => cr.RelationshipType)
                .WhereIf(request.CustomerId.HasValue, cr => cr.CustomerId == request.CustomerId.Value)
                .WhereIf(request.RelationshipTypeId.HasValue, cr => cr.RelationshipTypeId == request.RelationshipTypeId.Value)
                .WhereIf(request.IsActive.HasValue, cr => cr.IsActive == request.IsActive.Value);
            
            // Total count of items
            int totalCount = await query.CountAsync();

            // Apply sorting
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy ?? "Id", !request.SortOrder);

            // Paging is applied only after the count above, so totalCount covers every matching
            // row while Items holds one page. ProjectTo builds the select from the mapper
            // configuration rather than mapping loaded entities.
            var customerRelationships = await query
                .PageBy(request.PageNumber, request.PageSize)
                .ProjectTo<GetCustomerRelationshipListResDto>(_mapper.ConfigurationProvider)
                .ToListAsync();
            
            result.Items = customerRelationships;
            // The pagination info is built from the requested page number and size together with
            // the unpaged total.
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "");

            _logger.LogInformation($"{nameof(GetCustomerRelationshipsAsync)} Method Executed");
            
            return new Response<ResponseListDto<GetCustomerRelationshipListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<bool>> UpdateCustomerRelationshipAsync(long id, UpdateCustomerRelationshipReqDto request)
        {
            _logger.LogInformation($"{nameof(UpdateCustomerRelationshipAsync)} Method Running");

            // The record is loaded without tracking, so the later Update call is what hands the
            // changed entity back for saving.
            var customerRelationship = await _customerRelationshipRepository.TableNoTracking
                .FirstOrDefaultAsync(cr => cr.Id == id);
                
            if (customerRelationship == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Maps onto the loaded entity in place instead of creating a new one, so the Id and
            // any fields the mapping skips keep their stored values.
            _mapper.Map(request, customerRelationship);

            await _customerRelationshipRepository.Update(customerRelationship);

            _logger.LogInformation($"{nameof(UpdateCustomerRelationshipAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        public async Task<Response<bool>> DeleteCustomerRelationshipAsync(long id)
        {
            _logger.LogInformation($"{nameof(DeleteCustomerRelationshipAsync)} Method Running");

            // A lookup runs first so that an unknown id returns "Not Found" instead of passing a
            // null entity to Delete.
            var customerRelationship = await _customerRelationshipRepository.TableNoTracking
                .FirstOrDefaultAsync(cr => cr.Id == id);
                
            if (customerRelationship == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _customerRelationshipRepository.Delete(customerRelationship);

            _logger.LogInformation($"{nameof(DeleteCustomerRelationshipAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
