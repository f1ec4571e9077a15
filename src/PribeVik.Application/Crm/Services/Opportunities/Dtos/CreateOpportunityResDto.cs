/*
 * Result of creating an opportunity: the new Id, the created values without Notes or
 * AssignedToUserId, and IsActive and CreatedDate.
 */
namespace PribeVik.Application.Crm.Services.Opportunities.Dtos;

public class CreateOpportunityResDto
{
    public long Id { get; set; }
    public long LeadId { get; set; }
    public long PipelineId { get; set; }
    public long PipelineStageId { get; set; }
    public string Name { get; set; } = null!;
    public decimal Value { get; set; }
    public DateTime? ExpectedCloseDate { get; set; }
    public string? Status { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
