/*
 * One row of the payment plan config list, filled by a query projection from the entity. It
 * carries the plan settings plus creation and modification audit fields, but no tenant identifier.
 */
namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

public class GetPaymentPlanConfigListResDto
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
}
