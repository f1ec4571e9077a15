/*
 * Edit request for a pipeline stage: Name is required (max 200), Color is optional (max 20), and
 * IsActive defaults to true.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Crm.Services.PipelineStages.Dtos;

public class UpdatePipelineStageReqDto
{
    [Required]
    [MaxLength(200)]
    public string Name { get; set; } = null!;
    public int SortOrder { get; set; }
    [MaxLength(20)]
    public string? Color { get; set; }
    public bool IsActive { get; set; } = true;
}
