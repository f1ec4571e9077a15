/*
 * Declares the asynchronous map operations: create, get by long id, list via a request DTO, report
 * download returned as bytes, update and delete, all wrapped in Response.
 */
using PribeVik.Application.Esm.Services.Maps.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IMapService
{
    Task<Response<CreateMapResDto>> CreateMapAsync(CreateMapReqDto request);
    Task<Response<GetMapResDto>> GetMapByIdAsync(long id);
    Task<Response<ResponseListDto<GetMapListResDto>>> GetMapsAsync(GetMapListReqDto request);
    Task<Response<byte[]>> DownloadMapReportAsync(MapReportRequestDto request);
    Task<Response<bool>> UpdateMapAsync(long id, UpdateMapReqDto request);
    Task<Response<bool>> DeleteMapAsync(long id);
}
