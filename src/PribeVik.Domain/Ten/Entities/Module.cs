/*
 * An application module with a code, name, optional description, base URL, icon, color and JSON
 * config, ordered by SequenceNumber and visible by default.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Ten.Entities;

public class Module : BaseEntity
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? BaseUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public bool IsVisible { get; set; } = true;
    public string? JsonConfig { get; set; }
}
