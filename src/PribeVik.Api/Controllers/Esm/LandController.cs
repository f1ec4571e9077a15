/*
 * Exposes land create, read, list, update and delete endpoints for authenticated callers. Each
 * passes its bound input straight to the land service and returns the result as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class LandController : ControllerBase
{
    private readonly ILandService _service;

    public LandController(ILandService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateLand([FromBody] CreateLandReqDto request) => Ok(await _service.CreateLandAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetLandById([FromQuery] long id) => Ok(await _service.GetLandByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetLands([FromQuery] GetLandListRequestDto request) => Ok(await _service.GetLandsAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateLand(long id, [FromBody] UpdateLandReqDto request) => Ok(await _service.UpdateLandAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteLand(long id) => Ok(await _service.DeleteLandAsync(id));
}
