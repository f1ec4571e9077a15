/*
 * Filters for a map report; unset filters stay null and Format defaults to pdf.
 */
namespace PribeVik.Application.Esm.Services.Maps.Dtos;

public class MapReportRequestDto
{
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public string Format { get; set; } = "pdf";
}
