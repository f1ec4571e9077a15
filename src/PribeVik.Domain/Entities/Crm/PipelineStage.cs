/*
 * One stage of a pipeline, with a name, an optional color, and a SortOrder used to order the
 * stages.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Crm;

public class PipelineStage : BaseEntity
{
    public long PipelineId { get; set; }
    public Pipeline? Pipeline { get; set; }
    public string Name { get; set; } = null!;
    public int SortOrder { get; set; }
    public string? Color { get; set; }
}
