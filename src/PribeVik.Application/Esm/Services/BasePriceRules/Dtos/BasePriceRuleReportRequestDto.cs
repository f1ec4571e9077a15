/*
 * Filter and output options for a base price rule report. Every filter is nullable so it can be
 * left out, and Format defaults to "pdf".
 */
namespace PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

public class BasePriceRuleReportRequestDto
{
    public bool? IsActive { get; set; }
    public long? PlotSizeId { get; set; }
    public long? PlotUseTypeId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public string Format { get; set; } = "pdf";
}
