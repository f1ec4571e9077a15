/*
 * Edit request for a block with the same length limits as create, but IsActive defaults to false,
 * so a body without it binds as false.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.Blocks.Dtos;

public class UpdateBlockReqDto
{
    [Required]
    [MaxLength(50)]
    public string Code { get; set; } = null!;
    [Required]
    [MaxLength(200)]
    public string Name { get; set; } = null!;
    public int SortOrder { get; set; }
    public bool IsActive { get; set; }
}
