/*
 * A deal tied to one lead and placed in a pipeline and one of its stages, with a monetary value,
 * expected and actual close dates, free-text status, and an optional assigned user.
 */
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Domain.Entities.Crm;

public class Opportunity : BaseEntity
{
    public long LeadId { get; set; }
    public Lead? Lead { get; set; }
    public long PipelineId { get; set; }
    public Pipeline? Pipeline { get; set; }
    /// <summary>
    /// PipelineStage carries its own PipelineId, and this type stores a separate PipelineId;
    /// keeping the two equal is left to the code that sets them.
    /// </summary>
    public long PipelineStageId { get; set; }
    public PipelineStage? PipelineStage { get; set; }
    public string Name { get; set; } = null!;
    public decimal Value { get; set; }
    public DateTime? ExpectedCloseDate { get; set; }
    public DateTime? ActualCloseDate { get; set; }
    public string? Status { get; set; }
    public string? Notes { get; set; }
    public long? AssignedToUserId { get; set; }
    public User? AssignedToUser { get; set; }
}
