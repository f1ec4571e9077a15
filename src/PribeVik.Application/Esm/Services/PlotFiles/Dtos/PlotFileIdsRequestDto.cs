/*
 * Batch request naming plot files by id; validation fails on a null or empty list.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFileIdsRequestDto
{
    [Required]
    [MinLength(1, ErrorMessage = "At least one plot file ID is required.")]
    public List<long> PlotFileIds { get; set; } = [];
}
