using PribeVik.Application.Iam.Services.ExternalAuth.Dto;

namespace PribeVik.Application.Iam.Interfaces;

/// <summary>
/// Checks a sign-in provider's token (Google or Microsoft ID token, Facebook access token) with the provider.
/// </summary>
public interface IExternalTokenValidator
{
    /// <returns>The provider's account the token was issued for, or null when the token is not valid.</returns>
    Task<ExternalUserInfoDto?> ValidateAsync(string provider, string token);
}
