/*
 * Serves read-only CRM lookup lists to authenticated callers. Each GET calls the lookup service
 * with no parameters and returns its result as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class CrmLookupController : ControllerBase
{
    private readonly ICrmLookupService _service;

    public CrmLookupController(ICrmLookupService service) => _service = service;

    [HttpGet]
    public async Task<IActionResult> GetContactTypes() => Ok(await _service.GetContactTypesAsync());

    [HttpGet]
    public async Task<IActionResult> GetAddressTypes() => Ok(await _service.GetAddressTypesAsync());

    [HttpGet]
    public async Task<IActionResult> GetRelationshipTypes() => Ok(await _service.GetRelationshipTypesAsync());

    [HttpGet]
    public async Task<IActionResult> GetCustomerTypes() => Ok(await _service.GetCustomerTypesAsync());
}
