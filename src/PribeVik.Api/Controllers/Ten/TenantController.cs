/*
 * Maps tenant administration requests onto ITenantService: creation, lookup by id, domain or code,
 * listing, update, deletion, activation and code retrieval. All actions require authentication
 * except the domain and code lookups, which can be reached without a token. Results are always
 * wrapped in a 200 response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;

namespace PribeVik.Api.Controllers.Ten;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class TenantController : ControllerBase
{
    private readonly ITenantService _service;

    public TenantController(ITenantService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateTenant(CreateTenantReqDto request) => Ok(await _service.CreateTenantAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetTenantById([FromQuery] long tenantId) => Ok(await _service.GetTenantByIdAsync(tenantId));

    [AllowAnonymous]
    [HttpGet]
    public async Task<IActionResult> GetTenantByDomain([FromQuery] string domain) => Ok(await _service.GetTenantByDomainAsync(domain));

    [AllowAnonymous]
    [HttpGet]
    public async Task<IActionResult> GetTenantByCode([FromQuery] string tenantCode) => Ok(await _service.GetTenantByCodeAsync(tenantCode));

    [HttpGet]
    public async Task<IActionResult> GetAllTenants() => Ok(await _service.GetAllTenantsAsync());

    /// <summary>
    /// Updates reuse CreateTenantReqDto, so the same fields and the validation rules registered for
    /// that type apply to both; the id comes from the route.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateTenant(long id, CreateTenantReqDto request) => Ok(await _service.UpdateTenantAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteTenant(long id) => Ok(await _service.DeleteTenantAsync(id));

    /// <summary>
    /// Activation and deactivation are separate POST actions on the same id route, e.g.
    /// api/Tenant/ActivateTenant/7.
    /// </summary>
    [HttpPost("{id}")]
    public async Task<IActionResult> ActivateTenant(long id) => Ok(await _service.ActivateTenantAsync(id));

    [HttpPost("{id}")]
    public async Task<IActionResult> DeactivateTenant(long id) => Ok(await _service.DeactivateTenantAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetOrCreateTenantCode([FromQuery] long tenantId) => Ok(await _service.GetOrCreateTenantCodeAsync(tenantId));
}
