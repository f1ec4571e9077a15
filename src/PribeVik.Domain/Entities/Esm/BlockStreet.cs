/*
 * A named street that belongs to exactly one Block through a required BlockId.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class BlockStreet : BaseEntity
{
    public string? Name { get; set; }
    public long BlockId { get; set; }
    public Block? Block { get; set; }
}
