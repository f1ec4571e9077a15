/*
 * Full view of a single discount request: installment, amount, optional percent and reason, status
 * byte and remarks, plus requester, approver and rejecter stamps and creation audit. All approval
 * and rejection fields are nullable, so either set can be empty.
 */
namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class GetPlotFileDiscountRequestResDto
{
    public long Id { get; set; }
    public long PlotFileId { get; set; }
    public int InstallmentNumber { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal? DiscountPercent { get; set; }
    public string? DiscountReason { get; set; }
    public byte Status { get; set; }
    public string? RequestRemarks { get; set; }
    public long? RequestedBy { get; set; }
    public DateTime? RequestedAt { get; set; }
    public long? ApprovedBy { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public string? ApprovedRemarks { get; set; }
    public long? RejectedBy { get; set; }
    public DateTime? RejectedAt { get; set; }
    public string? RejectedRemarks { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
}
