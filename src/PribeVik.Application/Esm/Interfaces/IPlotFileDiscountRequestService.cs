/*
 * Declares the workflow for plot file discount requests: create, get by id, list, and approve or
 * reject a request by id, each action taking its own DTO.
 */
using PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileDiscountRequestService
{
    Task<Response<CreatePlotFileDiscountRequestResDto>> CreateAsync(CreatePlotFileDiscountRequestReqDto request);
    Task<Response<GetPlotFileDiscountRequestResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotFileDiscountRequestListResDto>>> GetListAsync(GetPlotFileDiscountRequestListReqDto request);
    Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileDiscountRequestDto request);
    Task<Response<bool>> RejectAsync(long id, RejectPlotFileDiscountRequestDto request);
}
