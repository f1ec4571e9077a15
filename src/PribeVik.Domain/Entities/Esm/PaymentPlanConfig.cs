/*
 * Installment plan settings: code, name, description, an optional down-payment split and
 * percentage, a duration in years, a frequency unit as text, and the installment count; each
 * Booking requires one.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PaymentPlanConfig : BaseEntity
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public bool? SplitDownPayment { get; set; }
    public decimal? DownPaymentPercentage { get; set; }
    /// <summary>
    /// Decimal, so fractional durations such as 1.5 years can be stored.
    /// </summary>
    public decimal YearsDuration { get; set; }
    public string? FrequencyUnit { get; set; }
    public int TotalInstallments { get; set; }
}
