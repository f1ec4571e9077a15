/*
 * Serves pipeline stage create, read, list, update and delete by passing each bound request to the
 * stage service and returning its result as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PipelineStageController : ControllerBase
{
    private readonly IPipelineStageService _service;

    public PipelineStageController(IPipelineStageService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreatePipelineStage([FromBody] CreatePipelineStageReqDto request) => Ok(await _service.CreatePipelineStageAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetPipelineStageById([FromQuery] long id) => Ok(await _service.GetPipelineStageByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetPipelineStages([FromQuery] GetPipelineStageListReqDto request) => Ok(await _service.GetPipelineStagesAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdatePipelineStage(long id, [FromBody] UpdatePipelineStageReqDto request) => Ok(await _service.UpdatePipelineStageAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeletePipelineStage(long id) => Ok(await _service.DeletePipelineStageAsync(id));
}
