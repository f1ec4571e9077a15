/*
 * Lookup entity naming a plot use type, used by PlotFile, BasePriceRule and PremiumRule.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotUseType : BaseEntity
{
    public string? Name { get; set; }
}
