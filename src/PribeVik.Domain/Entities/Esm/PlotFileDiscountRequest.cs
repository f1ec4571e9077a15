/*
 * An approval request for a discount on one installment of a plot file, given as an amount with an
 * optional percent and reason, with status and audit fields for request, approval and rejection.
 */
using PribeVik.Common.Enums;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotFileDiscountRequest : BaseEntity
{
    public long PlotFileId { get; set; }
    public PlotFile? PlotFile { get; set; }
    /// <summary>
    /// Picks the installment the discount targets; Voucher.PlotFileDiscountRequestId points back at
    /// the request applied to a voucher.
    /// </summary>
    public int InstallmentNumber { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal? DiscountPercent { get; set; }
    public string? DiscountReason { get; set; }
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
