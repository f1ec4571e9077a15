/*
 * An approval request to merge one plot file into another, naming the source and target files,
 * with status, request remarks, and who approved or rejected it, when, and with what remarks.
 */
using PribeVik.Common.Enums;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotFileMergeRequest : BaseEntity
{
    public long MergeFromPlotFileId { get; set; }
    public PlotFile? MergeFromPlotFile { get; set; }
    /// <summary>
    /// Both ends point at PlotFile, so this type declares two separate foreign keys to the same
    /// table.
    /// </summary>
    public long MergeToPlotFileId { get; set; }
    public PlotFile? MergeToPlotFile { get; set; }
    public ApprovalRequestStatus Status { get; set; }
    public string? RequestRemarks { get; set; }
    public long? RequestedBy { get; set; }
    public DateTime? RequestedAt { get; set; }
    public long? ApprovedBy { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public string? ApprovedRemarks { get; set; }
    public long? RejectedBy { get; set; }
    public DateTime? RejectedAt { get; set; }
    public string? RejectedRemarks { get; set; }
}
