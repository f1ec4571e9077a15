/*
 * Maps lead endpoints onto the lead service for authenticated callers and returns each service
 * result as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Leads.Dtos;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class LeadController : ControllerBase
{
    private readonly ILeadService _service;

    public LeadController(ILeadService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateLead([FromForm] CreateLeadReqDto request) => Ok(await _service.CreateLeadAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetLeadById([FromQuery] long id) => Ok(await _service.GetLeadByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetLeads([FromQuery] GetLeadListReqDto request) => Ok(await _service.GetLeadsAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateLead(long id, [FromForm] UpdateLeadReqDto request) => Ok(await _service.UpdateLeadAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteLead(long id) => Ok(await _service.DeleteLeadAsync(id));
}
