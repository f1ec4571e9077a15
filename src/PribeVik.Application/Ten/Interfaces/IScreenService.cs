/*
 * Declares asynchronous create, fetch, list, update and delete operations for screens, addressed
 * by long id.
 */
using PribeVik.Application.Ten.Services.Screens.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Ten.Interfaces;

public interface IScreenService
{
    Task<Response<CreateScreenResDto>> CreateScreenAsync(CreateScreenReqDto request);
    Task<Response<GetScreenResDto>> GetScreenByIdAsync(long id);
    /// <summary>
    /// Listing takes a request DTO and returns a ResponseListDto of list items.
    /// </summary>
    Task<Response<ResponseListDto<GetScreenListResDto>>> GetScreensAsync(GetScreenListReqDto request);
    Task<Response<bool>> UpdateScreenAsync(long id, UpdateScreenReqDto request);
    Task<Response<bool>> DeleteScreenAsync(long id);
}
