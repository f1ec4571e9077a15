/*
 * Declares asynchronous land operations: create, get by long id, list, update and delete; the get
 * and list DTOs use a Response/Request suffix instead of Res/Req.
 */
using PribeVik.Application.Esm.Services.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface ILandService
{
    Task<Response<CreateLandResDto>> CreateLandAsync(CreateLandReqDto request);
    Task<Response<GetLandResponseDto>> GetLandByIdAsync(long id);
    Task<Response<ResponseListDto<GetLandListResponseDto>>> GetLandsAsync(GetLandListRequestDto request);
    Task<Response<bool>> UpdateLandAsync(long id, UpdateLandReqDto request);
    Task<Response<bool>> DeleteLandAsync(long id);
}
