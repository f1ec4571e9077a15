/*
 * Edit payload for a map: Name is required and capped at 200 characters, Notes at 500.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.Maps.Dtos;

public class UpdateMapReqDto
{
    [Required]
    [MaxLength(200)]
    public string Name { get; set; } = null!;
    [MaxLength(500)]
    public string? Notes { get; set; }
    public bool IsActive { get; set; }
}
