/*
 * Exposes the plot file merge request workflow to authenticated callers. Each action forwards its
 * bound input to the injected merge request service and returns the result in a 200 response.
 * Requests are created, fetched singly or as a list, and then settled by an approve or reject call
 * on their id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PlotFileMergeRequestController : ControllerBase
{
    private readonly IPlotFileMergeRequestService _service;

    public PlotFileMergeRequestController(IPlotFileMergeRequestService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreatePlotFileMergeRequestReqDto request) => Ok(await _service.CreateAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetById([FromQuery] long id) => Ok(await _service.GetByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetList([FromQuery] GetPlotFileMergeRequestListReqDto request) => Ok(await _service.GetListAsync(request));

    /// <summary>
    /// The route template is the same for both decisions, so the [action] token, Approve or Reject,
    /// is what selects the method for a given id.
    /// </summary>
    [HttpPost("{id}")]
    public async Task<IActionResult> Approve(long id, [FromBody] ApprovePlotFileMergeRequestDto request) => Ok(await _service.ApproveAsync(id, request));

    [HttpPost("{id}")]
    public async Task<IActionResult> Reject(long id, [FromBody] RejectPlotFileMergeRequestDto request) => Ok(await _service.RejectAsync(id, request));
}
