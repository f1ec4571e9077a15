/*
 * Provides create, read, list, report, update and delete endpoints for plot sizes, all requiring
 * an authenticated caller. Each action forwards its bound input to the injected plot size service
 * and returns the result with Ok. The exception is the report action, which returns whatever the
 * Report helper builds.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PlotSizeController : ControllerBase
{
    private readonly IPlotSizeService _service;

    public PlotSizeController(IPlotSizeService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreatePlotSize([FromBody] CreatePlotSizeReqDto request) => Ok(await _service.CreatePlotSizeAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetPlotSizeById([FromQuery] long id) => Ok(await _service.GetPlotSizeByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetPlotSizes([FromQuery] GetPlotSizeListReqDto request) => Ok(await _service.GetPlotSizesAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadPlotSizeReport([FromQuery] PlotSizeReportRequestDto request)
        => this.Report(await _service.DownloadPlotSizeReportAsync(request), request.Format, "PlotSizeListing");

    /// <summary>
    /// The id comes from the route segment after UpdatePlotSize, and the new values come from the
    /// JSON body. The two are bound independently.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdatePlotSize(long id, [FromBody] UpdatePlotSizeReqDto request) => Ok(await _service.UpdatePlotSizeAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeletePlotSize(long id) => Ok(await _service.DeletePlotSizeAsync(id));
}
