/*
 * Body for moving an opportunity to another stage, carrying only the target stage id.
 */
namespace PribeVik.Application.Crm.Services.Opportunities.Dtos;

public class MoveOpportunityStageReqDto
{
    public long PipelineStageId { get; set; }
}
