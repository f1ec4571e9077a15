/*
 * Request body for creating an opportunity, with DataAnnotations attributes that mark which values
 * are required and cap string lengths.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Crm.Services.Opportunities.Dtos;

public class CreateOpportunityReqDto
{
    [Required]
    public long LeadId { get; set; }
    [Required]
    public long PipelineId { get; set; }
    [Required]
    public long PipelineStageId { get; set; }
    /// <summary>
    /// Required rejects an empty name as well as a null one.
    /// </summary>
    [Required]
    [MaxLength(300)]
    public string Name { get; set; } = null!;
    public decimal Value { get; set; }
    public DateTime? ExpectedCloseDate { get; set; }
    [MaxLength(50)]
    public string? Status { get; set; }
    [MaxLength(1000)]
    public string? Notes { get; set; }
    public long? AssignedToUserId { get; set; }
}
