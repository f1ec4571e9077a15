/*
 * Filters for the payment plan config list: an unset value applies no filter, and paging and
 * sorting come from PageSortDto.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

public class GetPaymentPlanConfigListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
}
