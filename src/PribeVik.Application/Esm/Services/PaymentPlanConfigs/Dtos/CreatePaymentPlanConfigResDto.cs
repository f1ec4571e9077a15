/*
 * Returns a newly created payment plan config to the caller. It echoes the stored plan settings
 * along with the assigned Id and creation timestamp, but leaves out the audit user fields.
 */
namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

public class CreatePaymentPlanConfigResDto
{
    public long Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public bool? SplitDownPayment { get; set; }
    public decimal? DownPaymentPercentage { get; set; }
    public decimal YearsDuration { get; set; }
    public string? FrequencyUnit { get; set; }
    public int TotalInstallments { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
