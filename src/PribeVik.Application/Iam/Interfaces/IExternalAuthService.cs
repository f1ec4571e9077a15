using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

/// <summary>
/// Every provider sign-in returns the same AuthenticationResponseDto as password login. Google and
/// Microsoft take an ID token and Facebook an access token. The domain is optional for all three.
/// </summary>
public interface IExternalAuthService
{
    /// <summary>
    /// Authenticate user with Google
    /// </summary>
    Task<Response<AuthenticationResponseDto>> AuthenticateWithGoogleAsync(string idToken, string? domain = null);
    
    /// <summary>
    /// Authenticate user with Facebook
    /// </summary>
    Task<Response<AuthenticationResponseDto>> AuthenticateWithFacebookAsync(string accessToken, string? domain = null);
    
    /// <summary>
    /// Authenticate user with Microsoft
    /// </summary>
    Task<Response<AuthenticationResponseDto>> AuthenticateWithMicrosoftAsync(string idToken, string? domain = null);
    
    /// <summary>
    /// Link an external provider to an existing account
    /// </summary>
    Task<Response<bool>> LinkExternalAccountAsync(long userId, string provider, string providerId);
    
    /// <summary>
    /// Unlink an external provider from an account
    /// </summary>
    Task<Response<bool>> UnlinkExternalAccountAsync(long userId, string provider);
}
