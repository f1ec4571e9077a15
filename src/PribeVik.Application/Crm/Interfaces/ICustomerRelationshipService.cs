/*
 * Declares create, get by id, paged list, update and delete for customer relationships. Update
 * takes the id apart from its request DTO, and list results are a ResponseListDto inside a
 * Response.
 */
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces
{
    public interface ICustomerRelationshipService
    {
        Task<Response<CreateCustomerRelationshipResDto>> CreateCustomerRelationshipAsync(CreateCustomerRelationshipReqDto request);
        Task<Response<GetCustomerRelationshipResDto>> GetCustomerRelationshipByIdAsync(long id);
        Task<Response<ResponseListDto<GetCustomerRelationshipListResDto>>> GetCustomerRelationshipsAsync(GetCustomerRelationshipListReqDto request);
        Task<Response<bool>> UpdateCustomerRelationshipAsync(long id, UpdateCustomerRelationshipReqDto request);
        Task<Response<bool>> DeleteCustomerRelationshipAsync(long id);
    }
}
