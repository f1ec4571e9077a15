/*
 * Holds the filters and output format for the rule report; unset filters match all rows, and
 * Format defaults to "pdf" before being upper-cased for rendering.
 */
namespace PribeVik.Application.Esm.Services.PremiumRules.Dtos;

public class PremiumRuleReportRequestDto
{
    public bool? IsActive { get; set; }
    public long? PremiumModeId { get; set; }
    public long? FeatureTypeId { get; set; }
    public long? AppliesToPlotUseTypeId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public string Format { get; set; } = "pdf";
}
