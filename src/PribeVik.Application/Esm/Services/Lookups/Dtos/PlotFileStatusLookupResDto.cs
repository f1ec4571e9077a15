/*
 * Id and name that GetPlotFileStatusesAsync projects each active plot file status into.
 */
namespace PribeVik.Application.Esm.Services.Lookups.Dtos;

public class PlotFileStatusLookupResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
}
