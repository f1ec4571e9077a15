namespace PribeVik.Application.Ten.Services.Dtos;

/// <summary>
/// A module of a tenant, as the start-up information lists it.
/// </summary>
public class ModuleInfoDto
{
    public long Id { get; set; }
    public string Code { get; set; } = null!;
    public string Name { get; set; } = null!;
    public string? Description { get; set; }
    public string? BaseUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public string? JsonConfig { get; set; }
    public bool IsActive { get; set; }
    public bool IsVisible { get; set; }
}
