/*
 * Request body for editing an opportunity. Unlike the create request, it has no lead, pipeline or
 * stage id, and it adds ActualCloseDate.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Crm.Services.Opportunities.Dtos;

public class UpdateOpportunityReqDto
{
    [Required]
    [MaxLength(300)]
    public string Name { get; set; } = null!;
    public decimal Value { get; set; }
    public DateTime? ExpectedCloseDate { get; set; }
    public DateTime? ActualCloseDate { get; set; }
    [MaxLength(50)]
    public string? Status { get; set; }
    [MaxLength(1000)]
    public string? Notes { get; set; }
    public long? AssignedToUserId { get; set; }
}
