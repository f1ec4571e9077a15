/*
 * Declares the asynchronous pipeline operations: create, get by long id, filtered list returned as
 * ResponseListDto, update and delete; update and delete report their outcome as a bool inside
 * Response.
 */
using PribeVik.Application.Crm.Services.Pipelines.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces;

public interface IPipelineService
{
    Task<Response<CreatePipelineResDto>> CreatePipelineAsync(CreatePipelineReqDto request);
    Task<Response<GetPipelineResDto>> GetPipelineByIdAsync(long id);
    Task<Response<ResponseListDto<GetPipelineListResDto>>> GetPipelinesAsync(GetPipelineListReqDto request);
    Task<Response<bool>> UpdatePipelineAsync(long id, UpdatePipelineReqDto request);
    Task<Response<bool>> DeletePipelineAsync(long id);
}
