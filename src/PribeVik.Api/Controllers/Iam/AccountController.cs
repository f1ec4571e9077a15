/*
 * Exposes the account endpoints: sign-in, password and email flows, profile settings, and user
 * administration. Every call goes to the injected account service and is wrapped in a 200
 * response, except the export, which is returned through the Report helper. The controller
 * requires authentication throughout. Only Login, ForgotPassword, ResetPassword and VerifyEmail
 * lift that requirement, because a caller in those flows has no token yet.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;

namespace PribeVik.Api.Controllers.Iam;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class AccountController : ControllerBase
{
    private readonly IAccountService _service;

    public AccountController(IAccountService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateUpdateUser([FromBody] RegistrationRequestDto request) => Ok(await _service.CreateUpdateUser(request));

    /// <summary>
    /// AllowAnonymous overrides the class-level Authorize, so this action is reachable without a
    /// token.
    /// </summary>
    [HttpPost, AllowAnonymous]
    public async Task<IActionResult> Login([FromBody] AuthenticationRequestDto request) => Ok(await _service.LoginAsync(request));

    /// <summary>
    /// Binds from form fields rather than a JSON body, so clients must send form-encoded or
    /// multipart content.
    /// </summary>
    [HttpPut]
    public async Task<IActionResult> UpdateProfileSettings([FromForm] UpdateUserRequestDto request) => Ok(await _service.UpdateProfileSettings(request));

    /// <summary>
    /// These three GETs take no input, so any identification of the user has to come from the
    /// service side rather than from the request.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetProfileSettings() => Ok(await _service.GetProfileSettings());

    [HttpGet]
    public async Task<IActionResult> GetUserDetails() => Ok(await _service.GetUserDetails());

    [HttpGet]
    public async Task<IActionResult> GetUserTokenDetails() => Ok(await _service.GetUserTokenDetails());

    [HttpPost]
    public async Task<IActionResult> ChangePassword([FromBody] PasswordResetRequestDto request) => Ok(await _service.ChangePassword(request));

    /// <summary>
    /// Both password recovery steps are anonymous. ForgotPassword starts the flow and ResetPassword
    /// completes it, using whatever the service puts in their request bodies.
    /// </summary>
    [HttpPost, AllowAnonymous]
    public async Task<IActionResult> ForgotPassword([FromBody] ForgotPasswordRequestDto request) => Ok(await _service.ForgotPassword(request));

    [HttpPost, AllowAnonymous]
    public async Task<IActionResult> ResetPassword([FromBody] ResetPasswordRequestDto request) => Ok(await _service.ResetPassword(request));

    [HttpPost, AllowAnonymous]
    public async Task<IActionResult> VerifyEmail([FromBody] VerifyEmailRequestDto request) => Ok(await _service.VerifyEmail(request));

    [HttpGet]
    public async Task<IActionResult> GetUsers([FromQuery] GetUserListingRequestDto request) => Ok(await _service.GetUsers(request));

    [HttpGet]
    public async Task<IActionResult> GetUserLookups() => Ok(await _service.GetUserLookupsAsync());

    [HttpPut]
    public async Task<IActionResult> BulkUpdateUsers([FromBody] BulkUpdateUsersRequestDto request) => Ok(await _service.BulkUpdateUsersAsync(request));

    [HttpGet]
    public async Task<IActionResult> ExportUsers([FromQuery] ExportUsersRequestDto request)
        => this.Report(await _service.ExportUsersAsync(request), request.ExportFormat, "Users");

    /// <summary>
    /// The id is declared nullable, but the {userId} segment is part of the route template, so the
    /// action is only matched when that segment is present.
    /// </summary>
    [HttpDelete("{userId}")]
    public async Task<IActionResult> DeleteUser(long? userId) => Ok(await _service.DeleteUser(userId));

    [HttpGet]
    public async Task<IActionResult> GetUserDetailsByUserId([FromQuery] long userId) => Ok(await _service.GetUserDetailsByUserId(userId));

    /// <summary>
    /// Takes the tenant id from the query string. Unlike the sign-in actions it keeps the
    /// class-level Authorize, so an authenticated caller is needed.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> SeedSuperAdmin([FromQuery] long tenantId) => Ok(await _service.SeedSuperAdmin(tenantId));

    [HttpGet]
    public async Task<IActionResult> GetUserProfileAccess([FromQuery] long userId) => Ok(await _service.GetUserProfileAccessAsync(userId));

    [HttpGet]
    public async Task<IActionResult> GetUserActivity([FromQuery] GetUserActivityRequestDto request) => Ok(await _service.GetUserActivityAsync(request));

    [HttpPut]
    public async Task<IActionResult> ChangeUserStatus([FromBody] ChangeUserStatusRequestDto request) => Ok(await _service.ChangeUserStatusAsync(request));

    [HttpPost]
    public async Task<IActionResult> AddUserComment([FromBody] AddUserCommentRequestDto request) => Ok(await _service.AddUserCommentAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetUserComments([FromQuery] long userId) => Ok(await _service.GetUserCommentsAsync(userId));

    /// <summary>
    /// When the query omits readOnly it defaults to true, so the service is asked for a read-only
    /// link unless the caller passes readOnly=false.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetUserShareLink([FromQuery] long userId, [FromQuery] bool readOnly = true) => Ok(await _service.GetUserShareLinkAsync(userId, readOnly));

    /// <summary>
    /// A single PUT toggles the user: the route carries only the id, and the service decides the
    /// resulting state.
    /// </summary>
    [HttpPut("{userId}")]
    public async Task<IActionResult> ActivateDeactivateUser(long userId) => Ok(await _service.ActivateDeactivateUser(userId));

    /// <summary>
    /// Assigning and removing a role both bind userId and roleId from the query string. They differ
    /// only by verb and action name, POST versus DELETE.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> AssignRoleToUser([FromQuery] long userId, [FromQuery] long roleId) => Ok(await _service.AssignRoleToUserAsync(userId, roleId));

    [HttpDelete]
    public async Task<IActionResult> RemoveRoleFromUser([FromQuery] long userId, [FromQuery] long roleId) => Ok(await _service.RemoveRoleFromUserAsync(userId, roleId));

    [HttpGet]
    public async Task<IActionResult> GetUserRolesByUserId([FromQuery] long userId) => Ok(await _service.GetUserRolesByUserIdAsync(userId));
}
