/*
 * Handles external sign-in and account linking through the service received in the primary
 * constructor. The three provider sign-ins are anonymous and read their token and an optional
 * domain from the query string. Linking and unlinking keep the class-level Authorize.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Iam.Interfaces;

namespace PribeVik.Api.Controllers.Iam;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class ExternalAuthController(IExternalAuthService service) : ControllerBase
{
    /// <summary>
    /// The domain parameter defaults to null when absent. Google and Microsoft sign-ins pass an id
    /// token, while Facebook passes an access token, matching what each provider issues to clients.
    /// </summary>
    [HttpPost, AllowAnonymous]
    public async Task<IActionResult> AuthenticateWithGoogle([FromQuery] string idToken, [FromQuery] string? domain = null) => Ok(await service.AuthenticateWithGoogleAsync(idToken, domain));

    [HttpPost, AllowAnonymous]
    public async Task<IActionResult> AuthenticateWithFacebook([FromQuery] string accessToken, [FromQuery] string? domain = null) => Ok(await service.AuthenticateWithFacebookAsync(accessToken, domain));

    [HttpPost, AllowAnonymous]
    public async Task<IActionResult> AuthenticateWithMicrosoft([FromQuery] string idToken, [FromQuery] string? domain = null) => Ok(await service.AuthenticateWithMicrosoftAsync(idToken, domain));

    /// <summary>
    /// Linking takes the user id, provider name and provider-side id as query values. Unlinking
    /// needs only the user id and provider name.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> LinkExternalAccount([FromQuery] long userId, [FromQuery] string provider, [FromQuery] string providerId) => Ok(await service.LinkExternalAccountAsync(userId, provider, providerId));

    [HttpDelete]
    public async Task<IActionResult> UnlinkExternalAccount([FromQuery] long userId, [FromQuery] string provider) => Ok(await service.UnlinkExternalAccountAsync(userId, provider));
}
