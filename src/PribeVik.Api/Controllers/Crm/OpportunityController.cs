/*
 * Routes opportunity requests to the opportunity service. It covers JSON-bodied create and update,
 * query-based read and list, route-id delete, and a separate stage move. Every result is returned
 * as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Opportunities.Dtos;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class OpportunityController : ControllerBase
{
    private readonly IOpportunityService _service;

    public OpportunityController(IOpportunityService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateOpportunity([FromBody] CreateOpportunityReqDto request) => Ok(await _service.CreateOpportunityAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetOpportunityById([FromQuery] long id) => Ok(await _service.GetOpportunityByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetOpportunities([FromQuery] GetOpportunityListReqDto request) => Ok(await _service.GetOpportunitiesAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> MoveOpportunityStage(long id, [FromBody] MoveOpportunityStageReqDto request) => Ok(await _service.MoveOpportunityStageAsync(id, request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateOpportunity(long id, [FromBody] UpdateOpportunityReqDto request) => Ok(await _service.UpdateOpportunityAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteOpportunity(long id) => Ok(await _service.DeleteOpportunityAsync(id));
}
