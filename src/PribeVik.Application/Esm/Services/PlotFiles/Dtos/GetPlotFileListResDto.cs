/*
 * One row of the plot file list. It pairs ids with display names for status, block street, land,
 * size and use type, and adds audit fields, attached feature types and optional pricing and
 * booking summaries.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class GetPlotFileListResDto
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

    public bool IsActive { get; set; }

    public long? BasePriceRuleId { get; set; }

    public PlotFileListPricingDto? Pricing { get; set; }

    /// <summary>
    /// Set separately from Booking, which stays null unless a summary is filled in.
    /// </summary>
    public bool HasBooking { get; set; }
    public PlotFileBookingSummaryDto? Booking { get; set; }

    public DateTime CreatedDate { get; set; }

    public long? CreatedBy { get; set; }

    public DateTime? ModifiedDate { get; set; }

    public long? ModifiedBy { get; set; }

    public List<PlotFileFeatureTypeItemDto> AttachedFeatureTypes { get; set; } = [];
}
