/*
 * Detail view of a single plot file. It reuses the list's nested pricing, booking and feature type
 * shapes alongside ids, display names and audit fields.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class GetPlotFileResDto
{
    public long Id { get; set; }

    public string? ApplicationFormNo { get; set; }

    public string? Notes { get; set; }

    public bool IsActive { get; set; }

    public long StatusId { get; set; }
    public string? StatusName { get; set; }

    public long? BlockStreetId { get; set; }
    /// <summary>
    /// Unlike the list row, it has no BlockStreetName or LandName; only the block name accompanies
    /// BlockStreetId.
    /// </summary>
    public string? BlockName { get; set; }

    public long? LandId { get; set; }

    public long PlotSizeId { get; set; }
    public string? PlotSizeName { get; set; }

    public long PlotUseTypeId { get; set; }
    public string? PlotUseTypeName { get; set; }

    public long? BasePriceRuleId { get; set; }

    public PlotFileListPricingDto? Pricing { get; set; }

    public bool HasBooking { get; set; }
    public PlotFileBookingSummaryDto? Booking { get; set; }

    public DateTime CreatedDate { get; set; }

    public long? CreatedBy { get; set; }

    public DateTime? ModifiedDate { get; set; }

    public long? ModifiedBy { get; set; }

    /// <summary>
    /// Appears on this detail shape only, not on the list row.
    /// </summary>
    public long TenantId { get; set; }

    public List<PlotFileFeatureTypeItemDto> AttachedFeatureTypes { get; set; } = [];
}
