/*
 * Carries the fields for a new plot file, with its feature types given as a list of ids rather
 * than as objects.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class CreatePlotFileReqDto
{
    [Required]
    [MaxLength(80)]
    public string ApplicationFormNo { get; set; } = null!;

    [Required]
    public string Notes { get; set; } = null!;

    [Required]
    public long StatusId { get; set; }

    public long? BlockStreetId { get; set; }

    public long? LandId { get; set; }

    [Required]
    public long PlotSizeId { get; set; }

    [Required]
    public long PlotUseTypeId { get; set; }

    /// <summary>
    /// Defaults to true, so a request that omits it creates an active file.
    /// </summary>
    public bool IsActive { get; set; } = true;

    public List<long> FeatureTypeIds { get; set; } = [];
}
