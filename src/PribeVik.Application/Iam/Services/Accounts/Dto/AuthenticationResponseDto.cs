namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// The signed-in user with the bearer token, the role names and the pages the roles may open.
/// </summary>
public class AuthenticationResponseDto
{
    public long Id { get; set; }
    public long TenantId { get; set; }
    public string UserName { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string Token { get; set; } = null!;
    public string Role { get; set; } = string.Empty;
    public List<string> Roles { get; set; } = new();
    public List<ModulePermissionDto> AllowedPages { get; set; } = new();
}
