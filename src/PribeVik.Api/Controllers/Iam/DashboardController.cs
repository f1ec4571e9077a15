/*
 * Supplies the dashboard data to authenticated callers: overall counts, recent users, recent audit
 * entries and the split of users across roles. Each value comes from the service received through
 * the primary constructor.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Iam.Interfaces;

namespace PribeVik.Api.Controllers.Iam;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class DashboardController(IDashboardService service) : ControllerBase
{
    [HttpGet]
    public async Task<IActionResult> GetDashboardCounts() => Ok(await service.GetDashboardCountsAsync());

    /// <summary>
    /// If the query omits count it defaults to 10. The controller applies no bounds, so whatever
    /// integer is sent, including zero or a negative number, goes straight to the service.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetRecentUsers([FromQuery] int count = 10) => Ok(await service.GetRecentUsersAsync(count));

    [HttpGet]
    public async Task<IActionResult> GetRecentAuditLogs([FromQuery] int count = 10) => Ok(await service.GetRecentAuditLogsAsync(count));

    [HttpGet]
    public async Task<IActionResult> GetRoleUserSplit() => Ok(await service.GetRoleUserSplitAsync());
}
