/*
 * Nested as the nullable PlotFileDiscount of both voucher response types, which the service maps
 * from the voucher's PlotFileDiscountRequest.
 */
namespace PribeVik.Application.Esm.Services.Vouchers.Dtos;

public class VoucherPlotFileDiscountDto
{
    public long PlotFileDiscountRequestId { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal? DiscountPercent { get; set; }
    public string? DiscountReason { get; set; }
    public DateTime? DiscountAppliedDate { get; set; }
}
