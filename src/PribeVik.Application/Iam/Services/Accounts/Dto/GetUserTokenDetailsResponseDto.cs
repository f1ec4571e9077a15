namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// The user the current token belongs to.
/// </summary>
public class GetUserTokenDetailsResponseDto
{
    public long Id { get; set; }
    public long TenantId { get; set; }
    public string UserName { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
}
