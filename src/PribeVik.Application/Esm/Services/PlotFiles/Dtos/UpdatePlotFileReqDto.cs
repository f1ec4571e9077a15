/*
 * Request body for editing a plot file. It has the same fields as the create request, with the
 * feature types again passed as ids.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class UpdatePlotFileReqDto
{
    [Required]
    [MaxLength(80)]
    public string ApplicationFormNo { get; set; } = null!;

    [Required]
    public string Notes { get; set; } = null!;

    /// <summary>
    /// No default here, so an omitted value binds as false.
    /// </summary>
    public bool IsActive { get; set; }

    [Required]
    public long StatusId { get; set; }

    public long? BlockStreetId { get; set; }

    public long? LandId { get; set; }

    [Required]
    public long PlotSizeId { get; set; }

    [Required]
    public long PlotUseTypeId { get; set; }

    public List<long> FeatureTypeIds { get; set; } = [];
}
