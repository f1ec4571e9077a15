/*
 * Manages allocations that link users to plot files, for authenticated callers only. Every action
 * forwards to the injected allocation service and wraps the result in a 200 response. Lookups can
 * go by allocation id, by plot file id, or through two list actions that bind the same filter
 * type.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PlotFileUserAllocationController : ControllerBase
{
    private readonly IPlotFileUserAllocationService _service;

    public PlotFileUserAllocationController(IPlotFileUserAllocationService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreatePlotFileUserAllocationReqDto request) => Ok(await _service.CreateAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetById([FromQuery] long id) => Ok(await _service.GetByIdAsync(id));

    /// <summary>
    /// Binds the same list request type as GetList but calls GetMyAllocationsAsync instead; which
    /// rows each one returns is decided inside the service.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetMyAllocations([FromQuery] GetPlotFileUserAllocationListReqDto request) => Ok(await _service.GetMyAllocationsAsync(request));

    /// <summary>
    /// The query value here is a plot file id, not the allocation id that GetById expects.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetByPlotFileId([FromQuery] long plotFileId) => Ok(await _service.GetByPlotFileIdAsync(plotFileId));

    [HttpGet]
    public async Task<IActionResult> GetList([FromQuery] GetPlotFileUserAllocationListReqDto request) => Ok(await _service.GetListAsync(request));

    /// <summary>
    /// Update and Delete take the allocation id from the path after the action name, for example
    /// api/PlotFileUserAllocation/Delete/3.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> Update(long id, [FromBody] UpdatePlotFileUserAllocationReqDto request) => Ok(await _service.UpdateAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(long id) => Ok(await _service.DeleteAsync(id));
}
