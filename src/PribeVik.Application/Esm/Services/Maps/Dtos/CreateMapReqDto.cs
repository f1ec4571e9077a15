/*
 * Input for creating a map: Name is required, at most 200 characters, Notes at most 500, and
 * IsActive defaults to true.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.Maps.Dtos
{
    public class CreateMapReqDto
    {
        [Required]
        [MaxLength(200)]
        public string Name { get; set; } = null!;

        [MaxLength(500)]
        public string? Notes { get; set; }

        public bool IsActive { get; set; } = true;
    }
}
