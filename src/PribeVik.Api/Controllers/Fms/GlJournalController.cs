/*
 * Exposes GL journal create, read, list, update and delete endpoints to authenticated callers.
 * Each one forwards to the injected journal service and wraps the result in a 200 response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlJournals.Dtos;

namespace PribeVik.Api.Controllers.Fms;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class GlJournalController : ControllerBase
{
    private readonly IGlJournalService _service;

    public GlJournalController(IGlJournalService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> Create([FromBody] CreateGlJournalReqDto request) => Ok(await _service.CreateAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetById([FromQuery] long id) => Ok(await _service.GetByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetList([FromQuery] GetGlJournalListReqDto request) => Ok(await _service.GetListAsync(request));

    /// <summary>
    /// Update and Delete take the journal id from the path segment after the action name; only
    /// Update reads a body.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> Update(long id, [FromBody] UpdateGlJournalReqDto request) => Ok(await _service.UpdateAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(long id) => Ok(await _service.DeleteAsync(id));
}
