/*
 * Serves per-tenant configuration through ITenantConfigurationService: enabling and disabling
 * modules and screens, enabling and disabling the tenant, seeding, and theme and SMTP settings.
 * Every endpoint requires an authenticated caller except the startup-info lookup by domain. Write
 * actions take the tenant id as the trailing route segment and the changes from the body. Every
 * result is returned with status 200.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;

namespace PribeVik.Api.Controllers.Ten;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class TenantConfigurationController : ControllerBase
{
    private readonly ITenantConfigurationService _service;

    public TenantConfigurationController(ITenantConfigurationService service) => _service = service;

    [HttpGet]
    public async Task<IActionResult> GetTenantConfiguration([FromQuery] long tenantId) => Ok(await _service.GetTenantConfigurationAsync(tenantId));

    [HttpPut("{tenantId}")]
    public async Task<IActionResult> UpdateTenantConfiguration(long tenantId, UpdateTenantConfigurationRequestDto request) => Ok(await _service.UpdateTenantConfigurationAsync(tenantId, request));

    /// <summary>
    /// Reachable without a token. The domain is optional in the query, but the null-forgiving
    /// operator only silences the compiler, so an omitted domain reaches the service as null.
    /// </summary>
    [AllowAnonymous]
    [HttpGet]
    public async Task<IActionResult> GetTenantStartupInfoByDomain([FromQuery] string? domain) => Ok(await _service.GetTenantStartupInfoByDomainAsync(domain!));

    [HttpPut("{tenantId}")]
    public async Task<IActionResult> EnableDisableModule(long tenantId, EnableDisableModuleRequestDto request) => Ok(await _service.EnableDisableModuleAsync(tenantId, request));

    [HttpGet]
    public async Task<IActionResult> GetTenantModules([FromQuery] long tenantId) => Ok(await _service.GetTenantModulesAsync(tenantId));

    [HttpPut("{tenantId}")]
    public async Task<IActionResult> EnableDisableScreen(long tenantId, EnableDisableScreenRequestDto request) => Ok(await _service.EnableDisableScreenAsync(tenantId, request));

    [HttpGet]
    public async Task<IActionResult> GetTenantScreens([FromQuery] long tenantId) => Ok(await _service.GetTenantScreensAsync(tenantId));

    [HttpPost("{tenantId}")]
    public async Task<IActionResult> EnableTenant(long tenantId) => Ok(await _service.EnableTenantAsync(tenantId));

    [HttpPost("{tenantId}")]
    public async Task<IActionResult> DisableTenant(long tenantId) => Ok(await _service.DisableTenantAsync(tenantId));

    /// <summary>
    /// Returns a bare Task, so when it completes MVC sends an empty 200 with no body, unlike the
    /// other actions.
    /// </summary>
    [HttpPost("{tenantId}")]
    public Task SeedModulesAndScreens(long tenantId) => _service.SeedModulesAndScreens(tenantId);

    /// <summary>
    /// tenantId is optional here, and a missing query value is passed to the service as null.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetThemeConfiguration([FromQuery] long? tenantId) => Ok(await _service.GetThemeConfigurationAsync(tenantId));

    [HttpPut]
    public async Task<IActionResult> UpdateThemeConfiguration([FromQuery] long? tenantId, UpdateThemeConfigurationRequestDto request) => Ok(await _service.UpdateThemeConfigurationAsync(tenantId, request));

    [HttpPut("{tenantId}")]
    public async Task<IActionResult> UpdateTenantSmtpSettings(long tenantId, UpdateTenantSmtpSettingsRequestDto request) => Ok(await _service.UpdateTenantSmtpSettingsAsync(tenantId, request));
}
