/*
 * Declares the asynchronous contract for pipeline stages, following the same create, get by id,
 * list, update and delete shape as the pipeline contract, with every payload wrapped in Response.
 */
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces;

public interface IPipelineStageService
{
    Task<Response<CreatePipelineStageResDto>> CreatePipelineStageAsync(CreatePipelineStageReqDto request);
    Task<Response<GetPipelineStageResDto>> GetPipelineStageByIdAsync(long id);
    Task<Response<ResponseListDto<GetPipelineStageListResDto>>> GetPipelineStagesAsync(GetPipelineStageListReqDto request);
    Task<Response<bool>> UpdatePipelineStageAsync(long id, UpdatePipelineStageReqDto request);
    Task<Response<bool>> DeletePipelineStageAsync(long id);
}
