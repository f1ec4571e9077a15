using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Ten.Entities;

/// <summary>
/// A tenant's theme, each part stored as JSON.
/// </summary>
public class TenantThemeConfiguration : BaseEntity
{
    public string? AppConfig { get; set; }
    public string? LayoutConfig { get; set; }
}
