/*
 * Filters and output format for the block street report. Format defaults to pdf, and the service
 * also treats null as pdf.
 */
namespace PribeVik.Application.Esm.Services.BlockStreets.Dtos;

public class BlockStreetReportRequestDto
{
    public long? BlockId { get; set; }
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public string Format { get; set; } = "pdf";
}
