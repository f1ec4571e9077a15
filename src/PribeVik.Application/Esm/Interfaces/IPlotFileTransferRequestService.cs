/*
 * Declares the asynchronous contract for plot-file transfer requests: creating and querying them,
 * then settling each one by approval or rejection.
 */
using PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileTransferRequestService
{
    Task<Response<CreatePlotFileTransferRequestResDto>> CreateAsync(CreatePlotFileTransferRequestReqDto request);
    Task<Response<GetPlotFileTransferRequestResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotFileTransferRequestListResDto>>> GetListAsync(GetPlotFileTransferRequestListReqDto request);
    /// <summary>
    /// Approval and rejection each take the request id plus their own DTO, and report only a bool.
    /// </summary>
    Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileTransferRequestDto request);
    Task<Response<bool>> RejectAsync(long id, RejectPlotFileTransferRequestDto request);
}
