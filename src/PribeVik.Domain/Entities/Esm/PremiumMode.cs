/*
 * Lookup entity naming a premium mode, required by every PremiumRule.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PremiumMode : BaseEntity
{
    public string? Name { get; set; }
}
