using PribeVik.Application.Fms.Services.GlAccounts.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

/// <summary>
/// Declares create, read by id, paged list, update and delete for GL accounts. Create and read
/// return their own DTOs, while update and delete return only a success flag.
/// </summary>
public interface IGlAccountService
{
    Task<Response<CreateGlAccountResDto>> CreateAsync(CreateGlAccountReqDto request);
    Task<Response<GetGlAccountResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetGlAccountListResDto>>> GetListAsync(GetGlAccountListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdateGlAccountReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
