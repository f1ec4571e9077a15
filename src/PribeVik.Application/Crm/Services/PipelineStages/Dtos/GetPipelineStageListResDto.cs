/*
 * A pipeline stage as a list row, with the pipeline's name beside PipelineId; CreatedBy,
 * ModifiedDate and ModifiedBy are nullable, while CreatedDate always holds a value.
 */
namespace PribeVik.Application.Crm.Services.PipelineStages.Dtos;

public class GetPipelineStageListResDto
{
    public long Id { get; set; }
    public long PipelineId { get; set; }
    public string? PipelineName { get; set; }
    public string Name { get; set; } = null!;
    public int SortOrder { get; set; }
    public string? Color { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
}
