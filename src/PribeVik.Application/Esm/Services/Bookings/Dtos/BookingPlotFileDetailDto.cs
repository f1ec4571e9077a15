/*
 * Carries the plot file details shown with a booking: location, size in three units, pricing and
 * attached feature types.
 */
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingPlotFileDetailDto
    {
        public long Id { get; set; }
        public string? ApplicationFormNo { get; set; }
        public string? BlockName { get; set; }
        public string? StreetName { get; set; }
        public long PlotSizeId { get; set; }
        public string? PlotSizeName { get; set; }
        /// <summary>
        /// Each size unit is nullable, so any one may be absent independently of the others.
        /// </summary>
        public decimal? PlotSizeMarla { get; set; }
        public decimal? PlotSizeSqYd { get; set; }
        public decimal? PlotSizeSqFt { get; set; }
        public PlotFileListPricingDto? Pricing { get; set; }
        /// <summary>
        /// Starts as an empty list, so a plot with no features reads as empty rather than null.
        /// </summary>
        public List<PlotFileFeatureTypeItemDto> AttachedFeatureTypes { get; set; } = new();
    }
}
