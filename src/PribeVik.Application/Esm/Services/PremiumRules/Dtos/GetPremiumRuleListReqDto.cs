/*
 * Holds the filters for the paged rule list; a null filter adds no condition, and both creation
 * dates are inclusive bounds.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.PremiumRules.Dtos;

public class GetPremiumRuleListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public bool? IsActive { get; set; }
    public long? PremiumModeId { get; set; }
    public long? FeatureTypeId { get; set; }
    public long? AppliesToPlotUseTypeId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
}
