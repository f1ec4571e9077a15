/*
 * Filters and output format for the dealer report. Format defaults to pdf.
 */
namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class DealerReportRequestDto
{
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public string Format { get; set; } = "pdf";
}
