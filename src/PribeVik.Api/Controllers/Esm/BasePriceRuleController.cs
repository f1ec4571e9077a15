/*
 * Handles base price rule endpoints for authenticated callers by forwarding to the rule service.
 * The CRUD actions return the service result as 200 OK. The report action hands the service
 * output, the requested format and the name "BasePriceRuleListing" to the Report helper to build
 * the response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class BasePriceRuleController : ControllerBase
{
    private readonly IBasePriceRuleService _service;

    /// <summary>
    /// Receives the service from dependency injection and keeps it for every action on this
    /// controller instance.
    /// </summary>
    public BasePriceRuleController(IBasePriceRuleService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateBasePriceRule([FromBody] CreateBasePriceRuleReqDto request) => Ok(await _service.CreateBasePriceRuleAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetBasePriceRuleById([FromQuery] long id) => Ok(await _service.GetBasePriceRuleByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetBasePriceRules([FromQuery] GetBasePriceRuleListReqDto request) => Ok(await _service.GetBasePriceRulesAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadBasePriceRuleReport([FromQuery] BasePriceRuleReportRequestDto request)
        => this.Report(await _service.DownloadBasePriceRuleReportAsync(request), request.Format, "BasePriceRuleListing");

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateBasePriceRule(long id, [FromBody] UpdateBasePriceRuleReqDto request) => Ok(await _service.UpdateBasePriceRuleAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteBasePriceRule(long id) => Ok(await _service.DeleteBasePriceRuleAsync(id));
}
