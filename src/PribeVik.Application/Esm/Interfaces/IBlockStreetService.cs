/*
 * Declares the asynchronous block street operations: create, get by long id, list via a request
 * DTO, report download as bytes, update and delete, each result carried in the Response wrapper.
 */
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IBlockStreetService
{
    Task<Response<CreateBlockStreetResDto>> CreateBlockStreetAsync(CreateBlockStreetReqDto request);
    Task<Response<GetBlockStreetResDto>> GetBlockStreetByIdAsync(long id);
    Task<Response<ResponseListDto<GetBlockStreetListResDto>>> GetBlockStreetsAsync(GetBlockStreetListReqDto request);
    Task<Response<byte[]>> DownloadBlockStreetReportAsync(BlockStreetReportRequestDto request);
    Task<Response<bool>> UpdateBlockStreetAsync(long id, UpdateBlockStreetReqDto request);
    Task<Response<bool>> DeleteBlockStreetAsync(long id);
}
