/*
 * Manages the screen permissions attached to roles, through the service received in the primary
 * constructor. Callers must be authenticated. Full records can be created, read, listed, updated
 * and deleted. Five further actions each change a single flag on an existing record: view, create,
 * edit, delete or export.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Roles.Dto;

namespace PribeVik.Api.Controllers.Iam;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class RoleScreenPermissionController(IRoleScreenPermissionService service) : ControllerBase
{
    [HttpPost]
    public async Task<IActionResult> CreateRoleScreenPermission([FromBody] CreateRoleScreenPermissionRequestDto request) => Ok(await service.CreateRoleScreenPermissionAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetRoleScreenPermissionById([FromQuery] long id) => Ok(await service.GetRoleScreenPermissionByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetRoleScreenPermissions([FromQuery] GetRoleScreenPermissionListRequestDto request) => Ok(await service.GetRoleScreenPermissionsAsync(request));

    /// <summary>
    /// A full update replaces the record's values from the body. The single-flag actions below
    /// change one permission without resending the rest.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateRoleScreenPermission(long id, [FromBody] UpdateRoleScreenPermissionRequestDto request) => Ok(await service.UpdateRoleScreenPermissionAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteRoleScreenPermission(long id) => Ok(await service.DeleteRoleScreenPermissionAsync(id));

    /// <summary>
    /// All five flag updates share PUT {id} and the same UpdatePermissionValueRequestDto body. The
    /// action segment alone picks the flag, for example api/RoleScreenPermission/UpdateCanView/8
    /// versus .../UpdateCanEdit/8, so renaming a method moves its endpoint.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCanView(long id, [FromBody] UpdatePermissionValueRequestDto request) => Ok(await service.UpdateCanViewAsync(id, request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCanCreate(long id, [FromBody] UpdatePermissionValueRequestDto request) => Ok(await service.UpdateCanCreateAsync(id, request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCanEdit(long id, [FromBody] UpdatePermissionValueRequestDto request) => Ok(await service.UpdateCanEditAsync(id, request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCanDelete(long id, [FromBody] UpdatePermissionValueRequestDto request) => Ok(await service.UpdateCanDeleteAsync(id, request));

    /// <summary>
    /// Export is the last of the flag actions and maps to UpdateCanExportAsync in the same way as
    /// the others.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCanExport(long id, [FromBody] UpdatePermissionValueRequestDto request) => Ok(await service.UpdateCanExportAsync(id, request));
}
