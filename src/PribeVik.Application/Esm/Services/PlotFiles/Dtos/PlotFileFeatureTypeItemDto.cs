/*
 * Feature type attached to a plot file, given as id, code and name.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFileFeatureTypeItemDto
{
    public long Id { get; set; }

    public string? Code { get; set; }

    public string? Name { get; set; }
}
