/*
 * A plot feature kind with an optional code and name, and the premium rules that are priced on it.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class FeatureType : BaseEntity
{
    public string? Code { get; set; }
    public string? Name { get; set; }
    public ICollection<PremiumRule> PremiumRules { get; set; } = new List<PremiumRule>();
}
