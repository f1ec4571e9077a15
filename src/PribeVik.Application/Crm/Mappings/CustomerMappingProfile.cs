/*
 * Defines the AutoMapper maps between CRM entities and their request and response DTOs. The CRM
 * entities covered are leads, pipelines, stages, opportunities, and customers with their contacts,
 * addresses, relationships and lookup types. Request DTOs map onto entities, and entities map to
 * response DTOs, copying same-named members. Several response maps flatten a related entity into a
 * name string. The Lead and Customer update maps leave the image URL untouched.
 */
using System;
using AutoMapper;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Application.Crm.Services.Leads.Dtos;
using PribeVik.Application.Crm.Services.Opportunities.Dtos;
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;
using PribeVik.Application.Crm.Services.Pipelines.Dtos;
using PribeVik.Domain.Entities.Crm;

namespace PribeVik.Application.Crm.Mappings;

public class CustomerMappingProfile : Profile
{
    /// <summary>
    /// Every map is declared in the constructor, so AutoMapper picks them all up when it loads this
    /// profile.
    /// </summary>
    public CustomerMappingProfile()
    {
        // ========== Lead ==========
        CreateMap<CreateLeadReqDto, Lead>();
        // Update DTOs map onto an existing Lead the same way as create, so every matching member
        // of the DTO is copied over, including null values; the image URL is left to the upload.
        CreateMap<UpdateLeadReqDto, Lead>().ForMember(d => d.ProfileImageUrl, o => o.Ignore());
        // Lead response maps have no custom members. A DTO member with no same-named Lead member
        // is left at its default.
        CreateMap<Lead, CreateLeadResDto>();
        CreateMap<Lead, GetLeadResDto>();
        CreateMap<Lead, GetLeadListResDto>();

        // ========== Pipeline ==========
        CreateMap<CreatePipelineReqDto, Pipeline>();
        // Unlike the Lead and Customer update maps, this update map ignores nothing, so every
        // matching DTO member overwrites the existing Pipeline value.
        CreateMap<UpdatePipelineReqDto, Pipeline>();
        CreateMap<Pipeline, CreatePipelineResDto>();
        CreateMap<Pipeline, GetPipelineResDto>();
        CreateMap<Pipeline, GetPipelineListResDto>();

        // ========== PipelineStage ==========
        CreateMap<CreatePipelineStageReqDto, PipelineStage>();
        CreateMap<UpdatePipelineStageReqDto, PipelineStage>();
        CreateMap<PipelineStage, CreatePipelineStageResDto>();
        CreateMap<PipelineStage, GetPipelineStageResDto>();
        CreateMap<PipelineStage, GetPipelineStageListResDto>();

        // ========== Opportunity ==========
        CreateMap<CreateOpportunityReqDto, Opportunity>();
        CreateMap<UpdateOpportunityReqDto, Opportunity>();
        CreateMap<Opportunity, CreateOpportunityResDto>();
        CreateMap<Opportunity, GetOpportunityResDto>();
        CreateMap<Opportunity, GetOpportunityListResDto>();

        // ========== Customer ==========
        CreateMap<CreateCustomerReqDto, Customer>();
        // Ignoring ImageUrl means mapping an update onto an existing Customer keeps the ImageUrl
        // it already holds.
        CreateMap<UpdateCustomerReqDto, Customer>().ForMember(d => d.ImageUrl, o => o.Ignore());
        CreateMap<Customer, CreateCustomerResDto>();
        // CustomerTypeName is read through the CustomerType navigation. When that navigation is
        // null, for example because it was not loaded, the name comes out null.
        CreateMap<Customer, GetCustomerResDto>()
            .ForMember(d => d.CustomerTypeName, opt => opt.MapFrom(s => s.CustomerType != null ? s.CustomerType.Name : null));

        // The list DTO repeats the detail map's rule, so both give the same CustomerTypeName for
        // the same customer.
        CreateMap<Customer, GetCustomerListResDto>()
            .ForMember(d => d.CustomerTypeName, opt => opt.MapFrom(s => s.CustomerType != null ? s.CustomerType.Name : null));

        CreateMap<CustomerType, CustomerTypeLookupResDto>();

        // ========== Customer Contact ==========
        CreateMap<CreateCustomerContactReqDto, CustomerContact>();
        CreateMap<UpdateCustomerContactReqDto, CustomerContact>();
        CreateMap<CustomerContact, CreateCustomerContactResDto>();
        // ContactTypeName follows the same pattern: it is null whenever ContactType is null.
        CreateMap<CustomerContact, GetCustomerContactResDto>()
            .ForMember(d => d.ContactTypeName, opt => opt.MapFrom(s => s.ContactType != null ? s.ContactType.Name : null));

        CreateMap<CustomerContact, GetCustomerContactListResDto>()
            .ForMember(d => d.ContactTypeName, opt => opt.MapFrom(s => s.ContactType != null ? s.ContactType.Name : null));

        // ========== Customer Address ==========
        CreateMap<CreateCustomerAddressReqDto, CustomerAddress>();
        CreateMap<UpdateCustomerAddressReqDto, CustomerAddress>();
        CreateMap<CustomerAddress, CreateCustomerAddressResDto>();
        // Each name is guarded on its own. With Country loaded and AddressType null, CountryName
        // is filled and AddressTypeName is null.
        CreateMap<CustomerAddress, GetCustomerAddressResDto>()
            .ForMember(d => d.CountryName, opt => opt.MapFrom(s => s.Country != null ? s.Country.Name : null))
            .ForMember(d => d.AddressTypeName, opt => opt.MapFrom(s => s.AddressType != null ? s.AddressType.Name : null));

        CreateMap<CustomerAddress, GetCustomerAddressListResDto>()
            .ForMember(d => d.CountryName, opt => opt.MapFrom(s => s.Country != null ? s.Country.Name : null))
            .ForMember(d => d.AddressTypeName, opt => opt.MapFrom(s => s.AddressType != null ? s.AddressType.Name : null));

        // ========== Customer Relationship ==========
        CreateMap<CreateCustomerRelationshipReqDto, CustomerRelationship>();
        CreateMap<UpdateCustomerRelationshipReqDto, CustomerRelationship>();
        CreateMap<CustomerRelationship, CreateCustomerRelationshipResDto>();
        // CustomerName joins FirstName and LastName with one space, then trims. FirstName "X" with
        // LastName null gives "X " and then "X". A null Customer gives null.
        CreateMap<CustomerRelationship, GetCustomerRelationshipResDto>()
            .ForMember(d => d.CustomerName, opt => opt.MapFrom(s => s.Customer != null ? $"{s.Customer.FirstName} {s.Customer.LastName}".Trim() : null))
            .ForMember(d => d.RelationshipTypeName, opt => opt.MapFrom(s => s.RelationshipType != null ? s.RelationshipType.Name : null));

        // Same flattening as the detail map, so list rows and the detail view show the same
        // customer name.
        CreateMap<CustomerRelationship, GetCustomerRelationshipListResDto>()
            .ForMember(d => d.CustomerName, opt => opt.MapFrom(s => s.Customer != null ? $"{s.Customer.FirstName} {s.Customer.LastName}".Trim() : null))
            .ForMember(d => d.RelationshipTypeName, opt => opt.MapFrom(s => s.RelationshipType != null ? s.RelationshipType.Name : null));

        // ========== Lookups ==========
        CreateMap<ContactType, ContactTypeLookupResDto>();
        CreateMap<AddressType, AddressTypeLookupResDto>();
        CreateMap<RelationshipType, RelationshipTypeLookupResDto>();
    }
}
