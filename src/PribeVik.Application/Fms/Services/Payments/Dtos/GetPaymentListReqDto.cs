using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Fms.Services.Payments.Dtos;

/// <summary>
/// List filters. A null filter is skipped; the From/To and Min/Max bounds are inclusive.
/// </summary>
public class GetPaymentListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public bool? IsCredit { get; set; }
    public int? PartyId { get; set; }
    public DateTime? PaymentDateFrom { get; set; }
    public DateTime? PaymentDateTo { get; set; }
    public decimal? AmountMin { get; set; }
    public decimal? AmountMax { get; set; }
    public int? PaymentMethodId { get; set; }
    public int? PaymentStatusId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
}
