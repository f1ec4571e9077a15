/*
 * Exposes pipeline create, read, list, update and delete endpoints for authenticated callers. Each
 * is a one-line pass-through to the pipeline service, and its result is wrapped in 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Pipelines.Dtos;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PipelineController : ControllerBase
{
    private readonly IPipelineService _service;

    public PipelineController(IPipelineService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreatePipeline([FromBody] CreatePipelineReqDto request) => Ok(await _service.CreatePipelineAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetPipelineById([FromQuery] long id) => Ok(await _service.GetPipelineByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetPipelines([FromQuery] GetPipelineListReqDto request) => Ok(await _service.GetPipelinesAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdatePipeline(long id, [FromBody] UpdatePipelineReqDto request) => Ok(await _service.UpdatePipelineAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeletePipeline(long id) => Ok(await _service.DeletePipelineAsync(id));
}
