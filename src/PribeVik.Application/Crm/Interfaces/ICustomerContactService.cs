/*
 * Declares the customer contact lifecycle: create returning a result DTO, lookup by long id, a
 * paged list from a request DTO, and update and delete by id that report a bool.
 */
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces
{
    public interface ICustomerContactService
    {
        Task<Response<CreateCustomerContactResDto>> CreateCustomerContactAsync(CreateCustomerContactReqDto request);
        Task<Response<GetCustomerContactResDto>> GetCustomerContactByIdAsync(long id);
        Task<Response<ResponseListDto<GetCustomerContactListResDto>>> GetCustomerContactsAsync(GetCustomerContactListReqDto request);
        Task<Response<bool>> UpdateCustomerContactAsync(long id, UpdateCustomerContactReqDto request);
        Task<Response<bool>> DeleteCustomerContactAsync(long id);
    }
}
