/*
 * Lookup entry for a plot file, shown by its application form number.
 */
namespace PribeVik.Application.Esm.Services.Lookups.Dtos;

public class PlotFileLookupResDto
{
    public long Id { get; set; }
    public string? ApplicationFormNo { get; set; }
}
