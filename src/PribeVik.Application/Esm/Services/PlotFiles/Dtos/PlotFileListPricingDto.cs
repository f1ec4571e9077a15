/*
 * Pricing of a plot file as base price, total premium and total price, with a list of per-feature
 * premiums.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFileListPricingDto
{
    public decimal BasePrice { get; set; }
    public decimal TotalPremiumAmount { get; set; }
    public decimal TotalPrice { get; set; }
    public List<PlotFeaturePriceItemDto> FeaturePrices { get; set; } = [];
}
