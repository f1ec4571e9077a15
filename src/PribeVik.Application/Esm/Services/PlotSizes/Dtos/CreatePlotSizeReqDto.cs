/*
 * Input for a new plot size: a required name of up to 100 characters, optional Marla, SqYd and
 * SqFt measures, and active unless set otherwise.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotSizes.Dtos;

public class CreatePlotSizeReqDto
{
    [Required]
    [MaxLength(100)]
    public string Name { get; set; } = null!;
    public decimal? Marla { get; set; }
    public decimal? SqYd { get; set; }
    public decimal? SqFt { get; set; }
    public bool IsActive { get; set; } = true;
}
