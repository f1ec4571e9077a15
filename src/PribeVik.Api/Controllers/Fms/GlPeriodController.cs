/*
 * Handles GL period create, read, list, update and delete calls for authenticated users. Each call
 * goes to the injected period service, and its result comes back in a 200 response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlPeriods.Dtos;

namespace PribeVik.Api.Controllers.Fms;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class GlPeriodController : ControllerBase
{
    private readonly IGlPeriodService _service;

    public GlPeriodController(IGlPeriodService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateGlPeriodReqDto request) => Ok(await _service.CreateAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetById([FromQuery] long id) => Ok(await _service.GetByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetList([FromQuery] GetGlPeriodListReqDto request) => Ok(await _service.GetListAsync(request));

    /// <summary>
    /// The period id is bound from the path after the action segment, as in api/GlPeriod/Update/2.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> Update(long id, [FromBody] UpdateGlPeriodReqDto request) => Ok(await _service.UpdateAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(long id) => Ok(await _service.DeleteAsync(id));
}
