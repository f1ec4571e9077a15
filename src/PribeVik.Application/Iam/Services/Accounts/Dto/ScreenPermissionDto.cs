namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// A screen with the permissions combined over all of the user's roles.
/// </summary>
public class ScreenPermissionDto
{
    public long ScreenId { get; set; }
    public string ScreenName { get; set; } = null!;
    public string ScreenCode { get; set; } = null!;
    public string? RouteUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public bool CanView { get; set; }
    public bool CanCreate { get; set; }
    public bool CanEdit { get; set; }
    public bool CanDelete { get; set; }
    public bool CanExport { get; set; }
    public bool IsActive { get; set; }
}
