using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

/// <summary>
/// One numbered version of a map, with an optional government reference, approval date and remarks;
/// IsCurrent marks the version in force.
/// </summary>
public class MapVersion : BaseEntity
{
    public long MapId { get; set; }
    public Map? Map { get; set; }
    public int VersionNo { get; set; }
    public string? GovtRefNo { get; set; }
    public DateTime? ApprovedDate { get; set; }
    public bool IsCurrent { get; set; }
    public string? Remarks { get; set; }
}
