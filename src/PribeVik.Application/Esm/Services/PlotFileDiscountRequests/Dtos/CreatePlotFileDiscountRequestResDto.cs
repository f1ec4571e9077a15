/*
 * Echo of a newly created discount request: the installment, amount and optional percent, the
 * reason and remarks, the status as a byte, and who asked and when.
 */
namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class CreatePlotFileDiscountRequestResDto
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
}
