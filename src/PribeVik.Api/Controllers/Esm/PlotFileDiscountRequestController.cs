/*
 * Handles plot file discount requests for authenticated callers, forwarding each call to the
 * injected service and wrapping whatever it returns in a 200 response. A request is created, read
 * by id or through a filtered list, and then approved or rejected by id, with the decision details
 * in the body.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PlotFileDiscountRequestController : ControllerBase
{
    private readonly IPlotFileDiscountRequestService _service;

    public PlotFileDiscountRequestController(IPlotFileDiscountRequestService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreatePlotFileDiscountRequestReqDto request) => Ok(await _service.CreateAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetById([FromQuery] long id) => Ok(await _service.GetByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetList([FromQuery] GetPlotFileDiscountRequestListReqDto request) => Ok(await _service.GetListAsync(request));

    /// <summary>
    /// Approve and Reject share both the POST verb and the {id} template. The action segment keeps
    /// them apart, as in api/PlotFileDiscountRequest/Approve/7 versus .../Reject/7.
    /// </summary>
    [HttpPost("{id}")]
    public async Task<IActionResult> Approve(long id, [FromBody] ApprovePlotFileDiscountRequestDto request) => Ok(await _service.ApproveAsync(id, request));

    [HttpPost("{id}")]
    public async Task<IActionResult> Reject(long id, [FromBody] RejectPlotFileDiscountRequestDto request) => Ok(await _service.RejectAsync(id, request));
}
