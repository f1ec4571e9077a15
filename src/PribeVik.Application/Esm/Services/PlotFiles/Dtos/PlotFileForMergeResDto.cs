/*
 * Plot file view for merging. It combines the list row's ids and display names with pricing,
 * booking and payment details in one object.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFileForMergeResDto
{
    public long Id { get; set; }
    public string? ApplicationFormNo { get; set; }
    public string? Notes { get; set; }
    public long StatusId { get; set; }
    public string? StatusName { get; set; }
    public long? BlockStreetId { get; set; }
    public string? BlockStreetName { get; set; }
    public string? BlockName { get; set; }
    public long? LandId { get; set; }
    public string? LandName { get; set; }
    public long PlotSizeId { get; set; }
    public string? PlotSizeName { get; set; }
    public long PlotUseTypeId { get; set; }
    public string? PlotUseTypeName { get; set; }
    public long? BasePriceRuleId { get; set; }
    public bool IsActive { get; set; }
    public PlotFileListPricingDto? Pricing { get; set; }
    public PlotFileBookingSummaryDto? Booking { get; set; }
    /// <summary>
    /// Only this shape carries payment details, and it has no audit fields or HasBooking flag.
    /// </summary>
    public PlotFilePaymentDetailsDto? PaymentDetails { get; set; }
}
