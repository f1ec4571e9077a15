/*
 * Base price for one pairing of plot size and plot use type; a PlotFile can point at one of these
 * through BasePriceRuleId.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class BasePriceRule : BaseEntity
{
    public decimal BasePrice { get; set; }
    public long PlotSizeId { get; set; }
    public PlotSize? PlotSize { get; set; }
    public long PlotUseTypeId { get; set; }
    public PlotUseType? PlotUseType { get; set; }
}
