namespace PribeVik.Common.Dictionaries;

/// <summary>
/// A module template that tenant seeding copies into each tenant.
/// </summary>
public class ModuleSeedData
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? BaseUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public bool IsActive { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public string? JsonConfig { get; set; }
}
