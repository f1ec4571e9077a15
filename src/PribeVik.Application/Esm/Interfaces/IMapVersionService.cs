/*
 * Declares asynchronous map version operations: create, get by long id, list through a request
 * DTO, update and delete, each result carried inside the shared Response wrapper.
 */
using PribeVik.Application.Esm.Services.MapVersions.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IMapVersionService
{
    Task<Response<CreateMapVersionResDto>> CreateMapVersionAsync(CreateMapVersionReqDto request);
    Task<Response<GetMapVersionResDto>> GetMapVersionByIdAsync(long id);
    Task<Response<ResponseListDto<GetMapVersionListResDto>>> GetMapVersionsAsync(GetMapVersionListReqDto request);
    Task<Response<bool>> UpdateMapVersionAsync(long id, UpdateMapVersionReqDto request);
    Task<Response<bool>> DeleteMapVersionAsync(long id);
}
