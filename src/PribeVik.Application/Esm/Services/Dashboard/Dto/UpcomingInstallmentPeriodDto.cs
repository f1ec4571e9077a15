/*
 * One period of upcoming installments: label, numeric YearMonth key, amount, voucher count and
 * cumulative amount.
 */
namespace PribeVik.Application.Esm.Services.Dashboard.Dto;

public class UpcomingInstallmentPeriodDto
{
    public string Label { get; set; } = string.Empty;
    public int YearMonth { get; set; }
    public decimal Amount { get; set; }
    public int VoucherCount { get; set; }
    public decimal CumulativeAmount { get; set; }
}
