/*
 * Serves plot file endpoints by passing each bound request to the injected plot file service and
 * returning its result in a 200 response. The report action is the exception: it hands the service
 * output to the Report helper instead. Every action needs an authenticated caller, and each route
 * is built from the controller and action names, for example api/PlotFile/GetPlotFiles.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PlotFileController : ControllerBase
{
    private readonly IPlotFileService _service;

    public PlotFileController(IPlotFileService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreatePlotFile([FromBody] CreatePlotFileReqDto request) => Ok(await _service.CreatePlotFileAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetPlotFileById([FromQuery] long id) => Ok(await _service.GetPlotFileByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetPlotFiles([FromQuery] GetPlotFileListReqDto request) => Ok(await _service.GetPlotFilesAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadPlotFileReport([FromQuery] PlotFileReportRequestDto request)
        => this.Report(await _service.DownloadPlotFileReportAsync(request), request.Format, "PlotFileListing");

    /// <summary>
    /// The {id} template follows the action segment, giving a path such as
    /// api/PlotFile/UpdatePlotFile/5, while the changes come from the JSON body.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdatePlotFile(long id, [FromBody] UpdatePlotFileReqDto request) => Ok(await _service.UpdatePlotFileAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeletePlotFile(long id) => Ok(await _service.DeletePlotFileAsync(id));

    /// <summary>
    /// Reserve and Release both read a JSON array of ids from the body, for example [1, 2, 3], and
    /// hand the whole list to the service in one call.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> ReservePlotFiles([FromBody] IList<long> plotFileIds) => Ok(await _service.ReservePlotFilesAsync(plotFileIds));

    [HttpPost]
    public async Task<IActionResult> ReleasePlotFiles([FromBody] IList<long> plotFileIds) => Ok(await _service.ReleasePlotFilesAsync(plotFileIds));

    [HttpGet]
    public async Task<IActionResult> GetPlotFilesForMergeByCustomer([FromQuery] long customerId) => Ok(await _service.GetPlotFilesForMergeByCustomerAsync(customerId));
}
