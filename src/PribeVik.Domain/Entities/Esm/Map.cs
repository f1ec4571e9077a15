/*
 * A named map with free-text notes; its numbered versions are stored as MapVersion rows.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class Map : BaseEntity
{
    public string? Name { get; set; }
    public string? Notes { get; set; }
}
