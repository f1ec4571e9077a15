/*
 * Declares asynchronous create, fetch, list, update and delete operations for modules, addressed
 * by long id.
 */
using PribeVik.Application.Ten.Services.Modules.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Ten.Interfaces;

public interface IModuleService
{
    Task<Response<CreateModuleResDto>> CreateModuleAsync(CreateModuleReqDto request);
    Task<Response<GetModuleResDto>> GetModuleByIdAsync(long id);
    /// <summary>
    /// Listing takes a request DTO and returns a ResponseListDto of list items.
    /// </summary>
    Task<Response<ResponseListDto<GetModuleListResDto>>> GetModulesAsync(GetModuleListReqDto request);
    Task<Response<bool>> UpdateModuleAsync(long id, UpdateModuleReqDto request);
    Task<Response<bool>> DeleteModuleAsync(long id);
}
