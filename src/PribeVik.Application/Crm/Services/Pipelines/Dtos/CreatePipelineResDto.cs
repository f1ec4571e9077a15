/*
 * Returns a newly created pipeline with its Id, name, description, sort order, active flag and
 * creation time.
 */
namespace PribeVik.Application.Crm.Services.Pipelines.Dtos;

public class CreatePipelineResDto
{
    public long Id { get; set; }
    public string Name { get; set; } = null!;
    public string? Description { get; set; }
    public int SortOrder { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
