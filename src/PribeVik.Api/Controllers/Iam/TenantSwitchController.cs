/*
 * Exposes tenant switching to authenticated callers as thin actions that pass query values
 * straight to ITenantSwitchService and return whatever it produces in a 200 response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Iam.Interfaces;

namespace PribeVik.Api.Controllers.Iam;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class TenantSwitchController(ITenantSwitchService service) : ControllerBase
{
    /// <summary>
    /// The user id is read from the query string, not from the caller's token claims.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> CanSwitchTenant([FromQuery] long userId, [FromQuery] long targetTenantId) => Ok(await service.CanSwitchTenantAsync(userId, targetTenantId));

    [HttpPost]
    public async Task<IActionResult> SwitchTenant([FromQuery] long userId, [FromQuery] long targetTenantId) => Ok(await service.SwitchTenantAsync(userId, targetTenantId));

    [HttpGet]
    public async Task<IActionResult> GetAccessibleTenants([FromQuery] long userId) => Ok(await service.GetAccessibleTenantsAsync(userId));
}
