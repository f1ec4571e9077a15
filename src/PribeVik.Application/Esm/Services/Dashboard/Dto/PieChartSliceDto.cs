/*
 * One slice: an optional key, its display label and its count.
 */
namespace PribeVik.Application.Esm.Services.Dashboard.Dto;

public class PieChartSliceDto
{
    public long? Id { get; set; }
    public string Label { get; set; } = string.Empty;
    public int Count { get; set; }
}
