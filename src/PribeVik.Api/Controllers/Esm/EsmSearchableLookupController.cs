/*
 * Provides searchable lookup lists by passing an optional search text and a page size to the
 * lookup service and returning its result as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Lookups.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class EsmSearchableLookupController : ControllerBase
{
    private readonly IEsmSearchableLookupService _service;

    public EsmSearchableLookupController(IEsmSearchableLookupService service)
    {
        _service = service;
    }

    [HttpGet]
    public async Task<IActionResult> GetPlotFilesLookup([FromQuery] string? search, [FromQuery] int pageSize = 20) => Ok(await _service.GetPlotFilesLookupAsync(search, pageSize));

    [HttpGet]
    public async Task<IActionResult> GetBlocksLookup([FromQuery] string? search, [FromQuery] int pageSize = 20) => Ok(await _service.GetBlocksLookupAsync(search, pageSize));

    [HttpGet]
    public async Task<IActionResult> GetBlockStreetsLookup([FromQuery] string? search, [FromQuery] long? blockId, [FromQuery] int pageSize = 20) => Ok(await _service.GetBlockStreetsLookupAsync(search, blockId, pageSize));

    [HttpGet]
    public async Task<IActionResult> GetPaymentPlansLookup([FromQuery] string? search, [FromQuery] int pageSize = 20) => Ok(await _service.GetPaymentPlansLookupAsync(search, pageSize));
}
