/*
 * Create request for a pipeline: Name is required up to 200 characters, Description allows 1000,
 * and IsActive is true unless sent.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Crm.Services.Pipelines.Dtos;

public class CreatePipelineReqDto
{
    [Required]
    [MaxLength(200)]
    public string Name { get; set; } = null!;
    [MaxLength(1000)]
    public string? Description { get; set; }
    public int SortOrder { get; set; }
    public bool IsActive { get; set; } = true;
}
