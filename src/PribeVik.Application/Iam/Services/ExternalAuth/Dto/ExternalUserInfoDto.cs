namespace PribeVik.Application.Iam.Services.ExternalAuth.Dto;

/// <summary>
/// The provider's account a token names: its id with the provider and its e-mail.
/// </summary>
public class ExternalUserInfoDto
{
    public string ProviderId { get; set; } = null!;
    public string? Email { get; set; }
}
