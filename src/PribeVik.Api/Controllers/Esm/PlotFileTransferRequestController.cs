/*
 * Exposes plot file transfer requests over HTTP to authenticated callers. Each action hands its
 * bound input to the injected transfer request service and returns the outcome in a 200 response.
 * A transfer request is created, read by id or listed with filters, and then approved or rejected
 * by id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PlotFileTransferRequestController : ControllerBase
{
    private readonly IPlotFileTransferRequestService _service;

    public PlotFileTransferRequestController(IPlotFileTransferRequestService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreatePlotFileTransferRequestReqDto request) => Ok(await _service.CreateAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetById([FromQuery] long id) => Ok(await _service.GetByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetList([FromQuery] GetPlotFileTransferRequestListReqDto request) => Ok(await _service.GetListAsync(request));

    /// <summary>
    /// Both decision actions are POST {id}. The action segment in the route distinguishes them, so
    /// renaming either method changes its URL.
    /// </summary>
    [HttpPost("{id}")]
    public async Task<IActionResult> Approve(long id, [FromBody] ApprovePlotFileTransferRequestDto request) => Ok(await _service.ApproveAsync(id, request));

    [HttpPost("{id}")]
    public async Task<IActionResult> Reject(long id, [FromBody] RejectPlotFileTransferRequestDto request) => Ok(await _service.RejectAsync(id, request));
}
