/*
 * Manages plot file booking requests. Callers create them with the same body shape used for
 * bookings, read or list them, and approve or reject one by id. Every action forwards to the
 * booking request service and returns its result as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PlotFileBookingRequestController : ControllerBase
{
    private readonly IPlotFileBookingRequestService _service;

    public PlotFileBookingRequestController(IPlotFileBookingRequestService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateBookingReqDto request) => Ok(await _service.CreateAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetById([FromQuery] long id) => Ok(await _service.GetByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetList([FromQuery] GetPlotFileBookingRequestListReqDto request) => Ok(await _service.GetListAsync(request));

    [HttpPost("{id}")]
    public async Task<IActionResult> Approve(long id, [FromBody] ApprovePlotFileBookingRequestDto request) => Ok(await _service.ApproveAsync(id, request));

    [HttpPost("{id}")]
    public async Task<IActionResult> Reject(long id, [FromBody] RejectPlotFileBookingRequestDto request) => Ok(await _service.RejectAsync(id, request));
}
