/*
 * Declares create, get, paged list, update and delete for customer addresses. Create returns a
 * result DTO, while update and delete, addressed by long id, report only a bool.
 */
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces
{
    public interface ICustomerAddressService
    {
        Task<Response<CreateCustomerAddressResDto>> CreateCustomerAddressAsync(CreateCustomerAddressReqDto request);
        Task<Response<GetCustomerAddressResDto>> GetCustomerAddressByIdAsync(long id);
        Task<Response<ResponseListDto<GetCustomerAddressListResDto>>> GetCustomerAddressesAsync(GetCustomerAddressListReqDto request);
        Task<Response<bool>> UpdateCustomerAddressAsync(long id, UpdateCustomerAddressReqDto request);
        Task<Response<bool>> DeleteCustomerAddressAsync(long id);
    }
}
