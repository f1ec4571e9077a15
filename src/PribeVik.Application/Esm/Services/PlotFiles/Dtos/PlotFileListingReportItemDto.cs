/*
 * Flat report row for a plot file listing. Ids are dropped, names and prices appear as plain
 * values, the feature names come as one string and the booking is reduced to a flag and a number.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFileListingReportItemDto
{
    public string? ApplicationFormNo { get; set; }
    public string? Notes { get; set; }
    public string? StatusName { get; set; }
    public string? BlockStreetName { get; set; }
    public string? BlockName { get; set; }
    public string? LandName { get; set; }
    public string? PlotSizeName { get; set; }
    public string? PlotUseTypeName { get; set; }
    public bool IsActive { get; set; }
    public decimal BasePrice { get; set; }
    public decimal TotalPrice { get; set; }
    public string? FeatureNames { get; set; }
    public bool HasBooking { get; set; }
    public string? BookingNo { get; set; }
}
