/*
 * Declares the workflow for plot file merge requests: create, get by id, list, and approve or
 * reject by id with a separate DTO for each decision.
 */
using PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileMergeRequestService
{
    Task<Response<CreatePlotFileMergeRequestResDto>> CreateAsync(CreatePlotFileMergeRequestReqDto request);
    Task<Response<GetPlotFileMergeRequestResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotFileMergeRequestListResDto>>> GetListAsync(GetPlotFileMergeRequestListReqDto request);
    Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileMergeRequestDto request);
    Task<Response<bool>> RejectAsync(long id, RejectPlotFileMergeRequestDto request);
}
