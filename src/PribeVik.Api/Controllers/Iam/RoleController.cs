/*
 * Manages roles for authenticated callers through the service received in the primary constructor.
 * Roles can be created, deleted, toggled active or inactive by id, listed with filters, and
 * fetched as a lookup list. Each result is returned with a 200 status.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Roles.Dto;

namespace PribeVik.Api.Controllers.Iam;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class RoleController(IRoleService service) : ControllerBase
{
    [HttpPost]
    public async Task<IActionResult> CreateRole([FromBody] CreateRoleRequestDto request) => Ok(await service.CreateRole(request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteRole(long id) => Ok(await service.DeleteRole(id));

    /// <summary>
    /// The PUT carries no body. Only the id in the path is sent, and the service flips the role
    /// between active and inactive.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> ActivateDeactivateRole(long id) => Ok(await service.ActivateDeactivateRole(id));

    [HttpGet]
    public async Task<IActionResult> GetRoles([FromQuery] GetRolesRequestDto request) => Ok(await service.GetRoles(request));

    [HttpGet]
    public async Task<IActionResult> GetRoleLookups() => Ok(await service.GetRoleLookups());
}
