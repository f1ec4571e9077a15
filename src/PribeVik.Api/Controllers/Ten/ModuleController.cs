/*
 * Routes authenticated module create, read, list, update and delete calls to IModuleService, one
 * action per operation. The route template appends the action name, so paths look like
 * api/Module/GetModules, and update and delete add an id segment. Every action answers 200 with
 * the service result, so a failure has to be read from the response body.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Modules.Dtos;

namespace PribeVik.Api.Controllers.Ten;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class ModuleController : ControllerBase
{
    private readonly IModuleService _service;

    public ModuleController(IModuleService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateModule(CreateModuleReqDto request) => Ok(await _service.CreateModuleAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetModuleById([FromQuery] long id) => Ok(await _service.GetModuleByIdAsync(id));

    /// <summary>
    /// Paging, sorting and filter values bind from the query string into the request DTO.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetModules([FromQuery] GetModuleListReqDto request) => Ok(await _service.GetModulesAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateModule(long id, UpdateModuleReqDto request) => Ok(await _service.UpdateModuleAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteModule(long id) => Ok(await _service.DeleteModuleAsync(id));
}
