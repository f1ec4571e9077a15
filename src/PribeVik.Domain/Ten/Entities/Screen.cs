/*
 * A screen inside one module, with a code, name, route, display settings and JSON config; it is
 * visible and requires auth by default.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Ten.Entities;

public class Screen : BaseEntity
{
    public long ModuleId { get; set; }
    /// <summary>
    /// A null value makes a top-level screen; a non-null value points at another Screen row through
    /// ParentScreen.
    /// </summary>
    public long? ParentScreenId { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? RouteUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public bool IsVisible { get; set; } = true;
    public bool RequiresAuth { get; set; } = true;
    public string? JsonConfig { get; set; }
    public Module Module { get; set; } = null!;
    public Screen? ParentScreen { get; set; }
}
