/*
 * Returns the stored plot file after creation. It echoes the request fields and adds the Id, the
 * creation date, an optional base price rule and the attached feature types as id, code and name.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class CreatePlotFileResDto
{
    public long Id { get; set; }

    public string? ApplicationFormNo { get; set; }

    public string? Notes { get; set; }

    public bool IsActive { get; set; }

    public long StatusId { get; set; }

    public long? BlockStreetId { get; set; }

    public long? LandId { get; set; }

    public long PlotSizeId { get; set; }

    public long PlotUseTypeId { get; set; }

    public long? BasePriceRuleId { get; set; }

    public DateTime CreatedDate { get; set; }

    public List<PlotFileFeatureTypeItemDto> AttachedFeatureTypes { get; set; } = [];
}
