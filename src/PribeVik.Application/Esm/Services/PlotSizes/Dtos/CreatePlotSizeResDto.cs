/*
 * Plot size as returned after creation, with its three optional measures, its active flag and its
 * creation time.
 */
namespace PribeVik.Application.Esm.Services.PlotSizes.Dtos;

public class CreatePlotSizeResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public decimal? Marla { get; set; }
    public decimal? SqYd { get; set; }
    public decimal? SqFt { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
