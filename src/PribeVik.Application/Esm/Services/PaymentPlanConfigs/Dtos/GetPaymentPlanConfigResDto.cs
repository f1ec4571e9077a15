/*
 * Detail view of a single payment plan config, produced by mapping the stored entity with
 * AutoMapper. It repeats every field of the list row and adds TenantId, which the list projection
 * leaves out.
 */
namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

public class GetPaymentPlanConfigResDto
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
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
    public long TenantId { get; set; }
}
