/*
 * A named sales pipeline with an optional description, ordered among other pipelines by SortOrder.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Crm;

public class Pipeline : BaseEntity
{
    public string Name { get; set; } = null!;
    public string? Description { get; set; }
    public int SortOrder { get; set; }
}
