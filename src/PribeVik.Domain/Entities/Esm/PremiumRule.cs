/*
 * A premium value for one feature type under one premium mode, optionally tied to a single plot
 * use type through AppliesToPlotUseTypeId.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PremiumRule : BaseEntity
{
    public decimal Value { get; set; }
    public long PremiumModeId { get; set; }
    public PremiumMode? PremiumMode { get; set; }
    public long FeatureTypeId { get; set; }
    public FeatureType? FeatureType { get; set; }
    public long? AppliesToPlotUseTypeId { get; set; }
    public PlotUseType? AppliesToPlotUseType { get; set; }
}
