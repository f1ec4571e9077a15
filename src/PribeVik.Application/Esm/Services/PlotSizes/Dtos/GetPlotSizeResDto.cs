/*
 * Single plot size detail: the list row's fields without FilesCount, all three measures nullable,
 * plus the owning TenantId.
 */
namespace PribeVik.Application.Esm.Services.PlotSizes.Dtos;

public class GetPlotSizeResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public decimal? Marla { get; set; }
    public decimal? SqYd { get; set; }
    public decimal? SqFt { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
    public long TenantId { get; set; }
}
