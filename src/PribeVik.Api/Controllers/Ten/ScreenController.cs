/*
 * Mirrors the module endpoints for screens: authenticated create, read, list, update and delete
 * actions hand their input to IScreenService and return its result inside a 200 response, so a
 * failed operation shows up in the body rather than in the status code.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Screens.Dtos;

namespace PribeVik.Api.Controllers.Ten;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class ScreenController : ControllerBase
{
    private readonly IScreenService _service;

    public ScreenController(IScreenService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateScreen(CreateScreenReqDto request) => Ok(await _service.CreateScreenAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetScreenById([FromQuery] long id) => Ok(await _service.GetScreenByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetScreens([FromQuery] GetScreenListReqDto request) => Ok(await _service.GetScreensAsync(request));

    /// <summary>
    /// The id comes from the route, e.g. PUT api/Screen/UpdateScreen/5, and the changes come from
    /// the request body.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateScreen(long id, UpdateScreenReqDto request) => Ok(await _service.UpdateScreenAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteScreen(long id) => Ok(await _service.DeleteScreenAsync(id));
}
