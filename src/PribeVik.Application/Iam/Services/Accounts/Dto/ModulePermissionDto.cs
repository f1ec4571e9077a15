namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// A module with the screens the user's roles may view.
/// </summary>
public class ModulePermissionDto
{
    public long ModuleId { get; set; }
    public string ModuleName { get; set; } = null!;
    public string ModuleCode { get; set; } = null!;
    public string? BaseUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public bool IsActive { get; set; }
    public List<ScreenPermissionDto> Screens { get; set; } = new();
}
