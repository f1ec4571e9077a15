/*
 * Returns the active entries of four reference tables (contact, address, relationship and customer
 * types) as lookup lists. Each of the four public methods repeats one pipeline on its own
 * repository: keep rows whose IsActive is true, sort by Name in the query, project to the matching
 * lookup DTO through the AutoMapper configuration, and wrap the list in a successful Response. The
 * methods share no mutable state and need no call order, since the injected dependencies are only
 * read after construction.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Crm.Services.Customers
{
    public class CrmLookupService : ICrmLookupService
    {
        private readonly IRepository<ContactType> _contactTypeRepository;
        private readonly IRepository<AddressType> _addressTypeRepository;
        private readonly IRepository<RelationshipType> _relationshipTypeRepository;
        private readonly ILogger<CrmLookupService> _logger;
        private readonly IRepository<CustomerType> _customerTypeRepository;
        private readonly IMapper _mapper;

        /// <summary>
        /// The customer-type repository is the third parameter but is assigned last; each field is
        /// set from its parameter by name, so reordering either list changes nothing.
        /// </summary>
        public CrmLookupService(IRepository<ContactType> contactTypeRepository,
            IRepository<AddressType> addressTypeRepository,
            IRepository<CustomerType> customerTypeRepository,
            IRepository<RelationshipType> relationshipTypeRepository,
            ILogger<CrmLookupService> logger,
            IMapper mapper)
        {
            _contactTypeRepository = contactTypeRepository;
            _addressTypeRepository = addressTypeRepository;
            _relationshipTypeRepository = relationshipTypeRepository;
            _logger = logger;
            _customerTypeRepository = customerTypeRepository;
            _mapper = mapper;
        }

        public async Task<Response<List<ContactTypeLookupResDto>>> GetContactTypesAsync()
        {
            _logger.LogInformation($"{nameof(GetContactTypesAsync)} Method Running");

            // Inactive rows are never returned, and ordering runs in the query before projection,
            // so active names "Mobile" and "Email" come back as "Email", "Mobile".
            var contactTypes = await _contactTypeRepository.TableNoTracking
                .Where(ct => ct.IsActive)
                .OrderBy(ct => ct.Name)
                .ProjectTo<ContactTypeLookupResDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation($"{nameof(GetContactTypesAsync)} Method Executed");

            // An empty or fully inactive table still yields IsSuccess true with an empty list, not
            // a failure.
            return new Response<List<ContactTypeLookupResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = contactTypes
            };
        }

        public async Task<Response<List<AddressTypeLookupResDto>>> GetAddressTypesAsync()
        {
            _logger.LogInformation($"{nameof(GetAddressTypesAsync)} Method Running");

            // Same pipeline as the contact types, applied to address types: active only, ordered
            // by Name, projected to AddressTypeLookupResDto.
            var addressTypes = await _addressTypeRepository.TableNoTracking
                .Where(at => at.IsActive)
                .OrderBy(at => at.Name)
                .ProjectTo<AddressTypeLookupResDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation($"{nameof(GetAddressTypesAsync)} Method Executed");

            // No failure branch exists here; any exception from the query propagates to the caller
            // instead of becoming an unsuccessful Response.
            return new Response<List<AddressTypeLookupResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = addressTypes
            };
        }

        public async Task<Response<List<RelationshipTypeLookupResDto>>> GetRelationshipTypesAsync()
        {
            _logger.LogInformation($"{nameof(GetRelationshipTypesAsync)} Method Running");

            // Relationship types follow the same IsActive filter and Name ordering, so callers get
            // lists in the same shape.
            var relationshipTypes = await _relationshipTypeRepository.TableNoTracking
                .Where(rt => rt.IsActive)
                .OrderBy(rt => rt.Name)
                .ProjectTo<RelationshipTypeLookupResDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation($"{nameof(GetRelationshipTypesAsync)} Method Executed");

            return new Response<List<RelationshipTypeLookupResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = relationshipTypes
            };
        }

        public async Task<Response<List<CustomerTypeLookupResDto>>> GetCustomerTypesAsync()
        {
            _logger.LogInformation($"{nameof(GetCustomerTypesAsync)} Method Running");

            // Customer types use the same filter and ordering; ProjectTo builds the DTO inside the
            // query, so entities are not materialised first.
            var customerTypes = await _customerTypeRepository.TableNoTracking
                .Where(ct => ct.IsActive)
                .OrderBy(ct => ct.Name)
                .ProjectTo<CustomerTypeLookupResDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation($"{nameof(GetCustomerTypesAsync)} Method Executed");

            return new Response<List<CustomerTypeLookupResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = customerTypes
            };
        }
    }
}
