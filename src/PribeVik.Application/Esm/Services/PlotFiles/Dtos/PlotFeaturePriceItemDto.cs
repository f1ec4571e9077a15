/*
 * Premium amount for one feature type, stored as a decimal alongside its id and name.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFeaturePriceItemDto
{
    public long FeatureTypeId { get; set; }

    public string? FeatureTypeName { get; set; }

    public decimal PremiumValue { get; set; }
}
