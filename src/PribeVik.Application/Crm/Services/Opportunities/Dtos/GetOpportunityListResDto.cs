/*
 * One row of an opportunity list, carrying the stored ids together with the names and email of the
 * related lead, pipeline, stage and assigned user, plus audit fields.
 */
namespace PribeVik.Application.Crm.Services.Opportunities.Dtos;

public class GetOpportunityListResDto
{
    public long Id { get; set; }
    public long LeadId { get; set; }
    public string? LeadName { get; set; }
    public string? LeadEmail { get; set; }
    public long PipelineId { get; set; }
    public string? PipelineName { get; set; }
    public long PipelineStageId { get; set; }
    public string? PipelineStageName { get; set; }
    public string Name { get; set; } = null!;
    public decimal Value { get; set; }
    public DateTime? ExpectedCloseDate { get; set; }
    /// <summary>
    /// ActualCloseDate has no field on the create request, so only the update request can supply
    /// it.
    /// </summary>
    public DateTime? ActualCloseDate { get; set; }
    public string? Status { get; set; }
    public long? AssignedToUserId { get; set; }
    public string? AssignedToUserName { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
}
