/*
 * A pipeline as a list row with its audit data; CreatedBy, ModifiedDate and ModifiedBy are
 * nullable, while CreatedDate always holds a value.
 */
namespace PribeVik.Application.Crm.Services.Pipelines.Dtos;

public class GetPipelineListResDto
{
    public long Id { get; set; }
    public string Name { get; set; } = null!;
    public string? Description { get; set; }
    public int SortOrder { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
}
