/*
 * Summary of the booking on a plot file. It holds the booking numbers and dates, and a decimal
 * price breakdown from size base price to net sale price. It also holds status and payment plan
 * ids with their names, and the linked customers.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFileBookingSummaryDto
{
    public long Id { get; set; }
    public string? BookingNo { get; set; }
    public DateTime BookingDate { get; set; }
    public DateTime InstallmentStartDate { get; set; }
    public string? FormNumber { get; set; }
    public decimal SizeBasePrice { get; set; }
    public decimal PremiumAmount { get; set; }
    public decimal GrossPrice { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal ProcessingFee { get; set; }
    public decimal NetSalePrice { get; set; }
    public long BookingStatusId { get; set; }
    public string? BookingStatusName { get; set; }
    public long PaymentPlanId { get; set; }
    public string? PaymentPlanName { get; set; }
    public bool IsActive { get; set; }
    public List<CustomerSummaryDto> Customers { get; set; } = [];
}
