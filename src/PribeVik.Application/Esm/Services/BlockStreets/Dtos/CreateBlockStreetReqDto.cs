/*
 * Create request for a street. The service checks that BlockId names an existing block, and Name
 * allows 200 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.BlockStreets.Dtos;

public class CreateBlockStreetReqDto
{
    [Required]
    public long BlockId { get; set; }
    [Required]
    [MaxLength(200)]
    public string Name { get; set; } = null!;
    public bool IsActive { get; set; } = true;
}
