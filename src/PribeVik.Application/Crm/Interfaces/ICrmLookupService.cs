/*
 * Declares fetches of the CRM lookup lists (contact, address, relationship and customer types),
 * each returned as a whole list rather than paged.
 */
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces
{
    public interface ICrmLookupService
    {
        Task<Response<List<ContactTypeLookupResDto>>> GetContactTypesAsync();
        Task<Response<List<AddressTypeLookupResDto>>> GetAddressTypesAsync();
        Task<Response<List<RelationshipTypeLookupResDto>>> GetRelationshipTypesAsync();
        Task<Response<List<CustomerTypeLookupResDto>>> GetCustomerTypesAsync();
    }
}
