/*
 * Returns audit log entries to authenticated callers by passing the bound filter to the service
 * received through the primary constructor.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.AuditLogs.Dto;

namespace PribeVik.Api.Controllers.Iam;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class AuditLogController(IAuditLogService service) : ControllerBase
{
    [HttpGet]
    public async Task<IActionResult> GetAuditLogs([FromQuery] GetAuditLogRequestDto request) => Ok(await service.GetAuditLogsAsync(request));
}
