/*
 * Shape that GetFeatureTypesAsync projects each active feature type into.
 */
namespace PribeVik.Application.Esm.Services.Lookups.Dtos;

public class FeatureTypeLookupResDto
{
    public long Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
}
