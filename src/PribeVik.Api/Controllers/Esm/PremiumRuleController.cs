/*
 * Exposes premium rule management to authenticated callers. Create, read, list, update and delete
 * calls go to the injected premium rule service and come back wrapped in a 200 response. A report
 * action instead feeds the service output into the Report helper.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PremiumRuleController : ControllerBase
{
    private readonly IPremiumRuleService _service;

    public PremiumRuleController(IPremiumRuleService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreatePremiumRule([FromBody] CreatePremiumRuleReqDto request) => Ok(await _service.CreatePremiumRuleAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetPremiumRuleById([FromQuery] long id) => Ok(await _service.GetPremiumRuleByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetPremiumRules([FromQuery] GetPremiumRuleListReqDto request) => Ok(await _service.GetPremiumRulesAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadPremiumRuleReport([FromQuery] PremiumRuleReportRequestDto request)
        => this.Report(await _service.DownloadPremiumRuleReportAsync(request), request.Format, "PremiumRuleListing");

    /// <summary>
    /// Update and Delete read the rule id from the path, for example
    /// api/PremiumRule/DeletePremiumRule/4. Only Update also reads a body.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdatePremiumRule(long id, [FromBody] UpdatePremiumRuleReqDto request) => Ok(await _service.UpdatePremiumRuleAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeletePremiumRule(long id) => Ok(await _service.DeletePremiumRuleAsync(id));
}
