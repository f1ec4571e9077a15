/*
 * Returns ESM lookup lists, such as feature, voucher and plot file types and statuses, to
 * authenticated callers. Each action calls the lookup service with no arguments and wraps the
 * result in 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Lookups.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class LookupController : ControllerBase
{
    private readonly ILookupService _service;

    public LookupController(ILookupService service)
    {
        _service = service;
    }

    [HttpGet]
    public async Task<IActionResult> GetFeatureTypes() => Ok(await _service.GetFeatureTypesAsync());

    [HttpGet]
    public async Task<IActionResult> GetVoucherTypes() => Ok(await _service.GetVoucherTypesAsync());

    [HttpGet]
    public async Task<IActionResult> GetVoucherStatuses() => Ok(await _service.GetVoucherStatusesAsync());

    [HttpGet]
    public async Task<IActionResult> GetPlotFileStatuses() => Ok(await _service.GetPlotFileStatusesAsync());

    [HttpGet]
    public async Task<IActionResult> GetPlotUseTypes() => Ok(await _service.GetPlotUseTypesAsync());
}
