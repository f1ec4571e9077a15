/*
 * Forwards map create, read, list, update and delete requests to the map service, and builds a map
 * listing download through the Report helper. Results other than the download return as 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Maps.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class MapController : ControllerBase
{
    private readonly IMapService _service;

    public MapController(IMapService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateMap([FromBody] CreateMapReqDto request) => Ok(await _service.CreateMapAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetMapById([FromQuery] long id) => Ok(await _service.GetMapByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetMaps([FromQuery] GetMapListReqDto request) => Ok(await _service.GetMapsAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadMapReport([FromQuery] MapReportRequestDto request)
        => this.Report(await _service.DownloadMapReportAsync(request), request.Format, "MapListing");

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateMap(long id, [FromBody] UpdateMapReqDto request) => Ok(await _service.UpdateMapAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteMap(long id) => Ok(await _service.DeleteMapAsync(id));
}
