/*
 * Payment position of a plot file: amounts and counts split into paid and unpaid, next to the
 * vouchers themselves.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFilePaymentDetailsDto
{
    public decimal TotalAmount { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal UnpaidAmount { get; set; }
    public int PaidCount { get; set; }
    public int UnpaidCount { get; set; }
    public List<PlotFileVoucherItemDto> Vouchers { get; set; } = [];
}
