/*
 * A user's profile settings with role and permitted pages; Role defaults to an empty string and
 * AllowedPages to an empty list, so neither is null when unset.
 */
using PribeVik.Application.Iam.Services.Roles.Dto;

namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class GetProfileSettingsDto
{
    public long Id { get; set; }
    public string UserName { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? PhoneNumber { get; set; }
    public string? Address { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string? ProfileImage { get; set; }
    public string Role { get; set; } = string.Empty;
    public List<PagePermissionDto> AllowedPages { get; set; } = new();
}
