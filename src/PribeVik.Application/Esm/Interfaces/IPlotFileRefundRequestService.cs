/*
 * Declares the workflow for plot file refund requests: create, get by id, list, and approve or
 * reject by id, each decision carrying its own DTO.
 */
using PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileRefundRequestService
{
    Task<Response<CreatePlotFileRefundRequestResDto>> CreateAsync(CreatePlotFileRefundRequestReqDto request);
    Task<Response<GetPlotFileRefundRequestResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotFileRefundRequestListResDto>>> GetListAsync(GetPlotFileRefundRequestListReqDto request);
    Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileRefundRequestDto request);
    Task<Response<bool>> RejectAsync(long id, RejectPlotFileRefundRequestDto request);
}
