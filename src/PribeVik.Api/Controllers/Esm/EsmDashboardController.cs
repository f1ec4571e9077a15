/*
 * Serves ESM dashboard data to authenticated callers through three parameterless GET actions, each
 * returning the dashboard service's result as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dashboard.Dto;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class EsmDashboardController : ControllerBase
{
    private readonly IEsmDashboardService _service;

    public EsmDashboardController(IEsmDashboardService service)
    {
        _service = service;
    }

    [HttpGet]
    public async Task<IActionResult> GetDashboardCounts() => Ok(await _service.GetDashboardCountsAsync());

    [HttpGet]
    public async Task<IActionResult> GetDashboardPieCharts() => Ok(await _service.GetDashboardPieChartsAsync());

    [HttpGet]
    public async Task<IActionResult> GetUpcomingInstallmentsChart() => Ok(await _service.GetUpcomingInstallmentsChartAsync());
}
