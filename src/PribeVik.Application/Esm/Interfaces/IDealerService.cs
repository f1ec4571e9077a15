/*
 * Declares the asynchronous dealer operations: create, get by long id, list through a request DTO,
 * report download as bytes, update and delete, each returning its payload wrapped in Response.
 */
using PribeVik.Application.Esm.Services.Dealers.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IDealerService
{
    Task<Response<CreateDealerResDto>> CreateDealerAsync(CreateDealerReqDto request);
    Task<Response<GetDealerResDto>> GetDealerByIdAsync(long id);
    Task<Response<ResponseListDto<GetDealerListResDto>>> GetDealersAsync(GetDealerListReqDto request);
    Task<Response<byte[]>> DownloadDealerReportAsync(DealerReportRequestDto request);
    Task<Response<bool>> UpdateDealerAsync(long id, UpdateDealerReqDto request);
    Task<Response<bool>> DeleteDealerAsync(long id);
}
