using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

/// <summary>
/// A plot file with an application form number, notes, a required status, size and use type, an
/// optional street, land record and base price rule, an optional booking, and its feature links.
/// </summary>
public class PlotFile : BaseEntity
{
    public string? ApplicationFormNo { get; set; }
    public string? Notes { get; set; }
    public long StatusId { get; set; }
    public PlotFileStatus? Status { get; set; }
    public long? BlockStreetId { get; set; }
    public BlockStreet? BlockStreet { get; set; }
    public long? LandId { get; set; }
    public Land? Land { get; set; }
    public long PlotSizeId { get; set; }
    public PlotSize? PlotSize { get; set; }
    public long PlotUseTypeId { get; set; }
    public PlotUseType? PlotUseType { get; set; }
    public long? BasePriceRuleId { get; set; }
    public BasePriceRule? BasePriceRule { get; set; }
    /// <summary>
    /// No foreign key is stored here; the link is the single Booking whose PlotFileId points at
    /// this file.
    /// </summary>
    public Booking? Booking { get; set; }
    /// <summary>
    /// Starts as an empty list so features can be added before the file is saved.
    /// </summary>
    public ICollection<PlotFeatures> PlotFeatures { get; set; } = new List<PlotFeatures>();
}
