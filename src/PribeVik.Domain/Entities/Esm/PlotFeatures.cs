/*
 * Join row that ties one feature type to one plot file; a plot file holds these rows in
 * PlotFeatures.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotFeatures : BaseEntity
{
    public long PlotFileId { get; set; }
    public PlotFile? PlotFile { get; set; }
    public long FeatureTypeId { get; set; }
    public FeatureType? FeatureType { get; set; }
}
