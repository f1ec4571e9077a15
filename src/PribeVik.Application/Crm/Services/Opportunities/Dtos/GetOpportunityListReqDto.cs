/*
 * Request for listing opportunities that inherits PageSortDto's members and adds filters, each
 * nullable so a caller can leave any of them unset.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Crm.Services.Opportunities.Dtos;

public class GetOpportunityListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public long? LeadId { get; set; }
    public long? PipelineId { get; set; }
    public long? PipelineStageId { get; set; }
    public string? Keyword { get; set; }
    public string? Status { get; set; }
    public long? AssignedToUserId { get; set; }
    public DateTime? ExpectedCloseFrom { get; set; }
    public DateTime? ExpectedCloseTo { get; set; }
}
