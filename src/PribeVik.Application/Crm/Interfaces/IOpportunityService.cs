/*
 * Declares the asynchronous contract for opportunities: create, fetch by long id, list through a
 * request DTO, update, delete, and a separate stage move, each returning its payload inside the
 * shared Response wrapper.
 */
using PribeVik.Application.Crm.Services.Opportunities.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces;

public interface IOpportunityService
{
    Task<Response<CreateOpportunityResDto>> CreateOpportunityAsync(CreateOpportunityReqDto request);
    Task<Response<GetOpportunityResDto>> GetOpportunityByIdAsync(long id);
    Task<Response<ResponseListDto<GetOpportunityListResDto>>> GetOpportunitiesAsync(GetOpportunityListReqDto request);
    Task<Response<bool>> UpdateOpportunityAsync(long id, UpdateOpportunityReqDto request);
    /// <summary>
    /// Stage changes go through this dedicated method and request DTO rather than through
    /// UpdateOpportunityAsync.
    /// </summary>
    Task<Response<bool>> MoveOpportunityStageAsync(long id, MoveOpportunityStageReqDto request);
    Task<Response<bool>> DeleteOpportunityAsync(long id);
}
