namespace PribeVik.Common.Dictionaries;

/// <summary>
/// A screen template; ModuleId and ParentScreenId refer to template ids, not database ids.
/// </summary>
public class ScreenSeedData
{
    public long Id { get; set; }
    public long ModuleId { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? RouteUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public bool IsActive { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public bool RequiresAuth { get; set; } = true;
    public string? JsonConfig { get; set; }
    public long? ParentScreenId { get; set; }
}
