/*
 * Filters for a plot size report; each filter is nullable and Format defaults to pdf.
 */
namespace PribeVik.Application.Esm.Services.PlotSizes.Dtos;

public class PlotSizeReportRequestDto
{
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public string Format { get; set; } = "pdf";
}
