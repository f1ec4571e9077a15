/*
 * Defines the request that rewrites a module's values.
 */
namespace PribeVik.Application.Ten.Services.Modules.Dtos;

/// <summary>
/// Replaces the module's values, its active flag included.
/// </summary>
public class UpdateModuleReqDto
{
    public string Code { get; set; } = null!;
    public string Name { get; set; } = null!;
    public string? Description { get; set; }
    public string? BaseUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    /// <summary>
    /// Both flags start as true, so a request that never sets them leaves the module active and
    /// visible.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public string? JsonConfig { get; set; }
}
