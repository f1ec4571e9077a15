/*
 * Defines one screen entry with its place in a module, optional parent, ordering and visibility
 * flags.
 */
namespace PribeVik.Application.Ten.Services.Dtos;

/// <summary>
/// A screen of a tenant, as the start-up information lists it.
/// </summary>
public class ScreenInfoDto
{
    public long Id { get; set; }
    public long ModuleId { get; set; }
    public string Code { get; set; } = null!;
    public string Name { get; set; } = null!;
    public string? Description { get; set; }
    public string? RouteUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public bool RequiresAuth { get; set; }
    /// <summary>
    /// ParentScreenId is null when the screen has no parent.
    /// </summary>
    public long? ParentScreenId { get; set; }
    public string? JsonConfig { get; set; }
    public bool IsActive { get; set; }
    /// <summary>
    /// IsActive and IsVisible are separate flags and are carried independently.
    /// </summary>
    public bool IsVisible { get; set; }
}
