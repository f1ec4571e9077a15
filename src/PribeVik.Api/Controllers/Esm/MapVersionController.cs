/*
 * Exposes map version create, read, list, update and delete endpoints, each delegating to the map
 * version service and returning its result as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.MapVersions.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class MapVersionController : ControllerBase
{
    private readonly IMapVersionService _service;

    public MapVersionController(IMapVersionService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateMapVersion([FromBody] CreateMapVersionReqDto request) => Ok(await _service.CreateMapVersionAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetMapVersionById([FromQuery] long id) => Ok(await _service.GetMapVersionByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetMapVersions([FromQuery] GetMapVersionListReqDto request) => Ok(await _service.GetMapVersionsAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateMapVersion(long id, [FromBody] UpdateMapVersionReqDto request) => Ok(await _service.UpdateMapVersionAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteMapVersion(long id) => Ok(await _service.DeleteMapVersionAsync(id));
}
