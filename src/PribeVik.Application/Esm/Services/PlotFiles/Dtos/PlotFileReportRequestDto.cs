/*
 * Filters for a plot file report, matching the list filters but without paging, Id or the
 * current-user flag.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFileReportRequestDto
{
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public long? StatusId { get; set; }
    public long? PlotSizeId { get; set; }
    public long? PlotUseTypeId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    /// <summary>
    /// Defaults to "pdf" when the caller gives no format.
    /// </summary>
    public string Format { get; set; } = "pdf";
}
