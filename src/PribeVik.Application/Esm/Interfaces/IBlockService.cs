/*
 * Declares the asynchronous block operations: create, get by id, list, update, delete and a report
 * download returning bytes; every method wraps its result in Response.
 */
using PribeVik.Application.Esm.Services.Blocks.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IBlockService
{
    Task<Response<CreateBlockResDto>> CreateBlockAsync(CreateBlockReqDto request);
    Task<Response<GetBlockResDto>> GetBlockByIdAsync(long id);
    Task<Response<ResponseListDto<GetBlockListResDto>>> GetBlocksAsync(GetBlockListReqDto request);
    Task<Response<bool>> UpdateBlockAsync(long id, UpdateBlockReqDto request);
    Task<Response<bool>> DeleteBlockAsync(long id);
    Task<Response<byte[]>> DownloadBlockReportAsync(BlockReportRequestDto request);
}
