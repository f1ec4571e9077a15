/*
 * Paged, sortable query for base price rules that adds optional filters by id, active flag, plot
 * size, plot use type and creation date range.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

public class GetBasePriceRuleListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public bool? IsActive { get; set; }
    public long? PlotSizeId { get; set; }
    public long? PlotUseTypeId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
}
