/*
 * A block with an optional code and name, a SortOrder, and its streets, which start as an empty
 * list.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class Block : BaseEntity
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public int SortOrder { get; set; }
    public ICollection<BlockStreet> BlockStreets { get; set; } = new List<BlockStreet>();
}
