namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// Lookups for user management: the tenant's roles and the user statuses.
/// </summary>
public class UserLookupDto
{
    public List<RoleLookupDto> Roles { get; set; } = new();
    public List<string> Statuses { get; set; } = new();
}
