/*
 * Creates, reads, lists, updates and deletes customer addresses, returning every outcome as a
 * Response with IsSuccess and a message. Lookups by id run first in the read, update and delete
 * paths, and a missing row returns IsSuccess false with a null or false Result instead of
 * throwing. Creation first confirms the referenced customer exists. The list path filters by
 * optional criteria, counts the matches, then sorts, pages and projects only the requested page.
 * Entity–DTO conversion goes through the injected AutoMapper instance in both directions.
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
    public class CustomerAddressService : ICustomerAddressService
    {
        private readonly IRepository<CustomerAddress> _customerAddressRepository;
        private readonly IRepository<Customer> _customerRepository;
        private readonly ILogger<CustomerAddressService> _logger;
        private readonly IMapper _mapper;

        public CustomerAddressService(
            IRepository<CustomerAddress> customerAddressRepository,
            IRepository<Customer> customerRepository,
            ILogger<CustomerAddressService> logger,
            IMapper mapper)
        {
            _customerAddressRepository = customerAddressRepository;
            _customerRepository = customerRepository;
            _logger = logger;
            _mapper = mapper;
        }

        public async Task<Response<CreateCustomerAddressResDto>> CreateCustomerAddressAsync(CreateCustomerAddressReqDto request)
        {
            _logger.LogInformation($"{nameof(CreateCustomerAddressAsync)} Method Running");

            // The customer row is read only to confirm the id exists; none of its data is copied
            // into the address.
            var customer = await _customerRepository.TableNoTracking
                .FirstOrDefaultAsync(c => c.Id == request.CustomerId);

            // Without this check an address could be stored against a customer id that has no row.
            if (customer == null)
            {
                return new Response<CreateCustomerAddressResDto>
                {
                    IsSuccess = false,
                    Message = "Customer not found.",
                    Result = null
                };
            }

            var customerAddress = _mapper.Map<CustomerAddress>(request);
            await _customerAddressRepository.Add(customerAddress);

            _logger.LogInformation($"{nameof(CreateCustomerAddressAsync)} {ApplicationConstants.METHOD_EXECUTED} - CustomerAddress created with ID: {customerAddress.Id}");

            // The response DTO is mapped from the entity instance passed to Add, not from the
            // request.
            return new Response<CreateCustomerAddressResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateCustomerAddressResDto>(customerAddress)
            };
        }

        public async Task<Response<GetCustomerAddressResDto>> GetCustomerAddressByIdAsync(long id)
        {
            _logger.LogInformation($"{nameof(GetCustomerAddressByIdAsync)} Method Running");

            // Country and AddressType are loaded with the address so their names can be filled in
            // below.
            var customerAddress = await _customerAddressRepository.TableNoTracking
                .Include(ca => ca.Country)
                .Include(ca => ca.AddressType)
                .FirstOrDefaultAsync(ca => ca.Id == id);

            if (customerAddress == null)
            {
                return new Response<GetCustomerAddressResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var resDto = _mapper.Map<GetCustomerAddressResDto>(customerAddress);
            // The null-conditional reads leave CountryName or AddressTypeName null when a
            // navigation is absent instead of throwing.
            resDto.CountryName = customerAddress.Country?.Name;
            resDto.AddressTypeName = customerAddress.AddressType?.Name;

            return new Response<GetCustomerAddressResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = resDto
            };
        }

        public async Task<Response<ResponseListDto<GetCustomerAddressListResDto>>> GetCustomerAddressesAsync(GetCustomerAddressListReqDto request)
        {
            _logger.LogInformation($"{nameof(GetCustomerAddressesAsync)} Method Running");

            var result = new ResponseListDto<GetCustomerAddressListResDto>();

            // Each criterion is passed with HasValue as its condition, so an unset field should
            // leave the query unrestricted; for example CustomerId 5 with every other field null
            // selects all addresses of customer 5.
            var query = _customerAddressRepository.TableNoTracking
                .Include(ca => ca.Country)
                .Include(ca => ca.AddressType)
                .WhereIf(request.CustomerId.HasValue, ca => ca.CustomerId == request.CustomerId.Value)
                .WhereIf(request.AddressTypeId.HasValue, ca => ca.AddressTypeId == request.AddressTypeId.Value)
                .WhereIf(request.IsPrimary.HasValue, ca => ca.IsPrimary == request.IsPrimary.Value)
                .WhereIf(request.IsDefaultForDocuments.HasValue, ca => ca.IsDefaultForDocuments == request.IsDefaultForDocuments.Value)
                .WhereIf(request.IsActive.HasValue, ca => ca.IsActive == request.IsActive.Value);

            // The count runs on the filtered query before sorting and paging, so it is the total
            // across all pages, not the size of this page.
            var totalCount = await query.CountAsync();

            // When SortBy is null the string "Id" is passed as the property; SortOrder is passed
            // negated, so its meaning is the inverse of the third argument of OrderByIf.
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy ?? "Id", !request.SortOrder);

            // Paging is applied after ordering, and ProjectTo turns the selected page into list
            // DTOs within the query.
            var customerAddresses = await query.PageBy(request.PageNumber, request.PageSize)
                .ProjectTo<GetCustomerAddressListResDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            result.Items = customerAddresses;
            // PaginationInfo combines the requested page number and size with the total count from
            // before paging.
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(
                request.PageNumber,
                totalCount,
                request.PageSize,
                ""
            );

            _logger.LogInformation($"{nameof(GetCustomerAddressesAsync)} Method Executed");

            return new Response<ResponseListDto<GetCustomerAddressListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<bool>> UpdateCustomerAddressAsync(long id, UpdateCustomerAddressReqDto request)
        {
            _logger.LogInformation($"{nameof(UpdateCustomerAddressAsync)} Method Running");

            // The stored row is loaded first so that members the update mapping does not set keep
            // their saved values.
            var customerAddress = await _customerAddressRepository.TableNoTracking
                .FirstOrDefaultAsync(ca => ca.Id == id);

            if (customerAddress == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Mapping into the loaded instance overwrites only the mapped members; a new object
            // would lose every unmapped value.
            _mapper.Map(request, customerAddress);

            await _customerAddressRepository.Update(customerAddress);

            _logger.LogInformation($"{nameof(UpdateCustomerAddressAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        public async Task<Response<bool>> DeleteCustomerAddressAsync(long id)
        {
            _logger.LogInformation($"{nameof(DeleteCustomerAddressAsync)} Method Running");

            // Delete runs only after this lookup succeeds; an unknown id returns "Not Found" with
            // Result false.
            var customerAddress = await _customerAddressRepository.TableNoTracking
                .FirstOrDefaultAsync(ca => ca.Id == id);

            if (customerAddress == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _customerAddressRepository.Delete(customerAddress);

            _logger.LogInformation($"{nameof(DeleteCustomerAddressAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
