/*
 * Routes block street requests from authenticated callers to the block street service. It covers
 * JSON-bodied create and update, query-bound read and list, and route-id delete. It also offers a
 * report download rendered by the Report helper under the name "BlockStreetListing".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class BlockStreetController : ControllerBase
{
    private readonly IBlockStreetService _service;

    public BlockStreetController(IBlockStreetService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateBlockStreet([FromBody] CreateBlockStreetReqDto request) => Ok(await _service.CreateBlockStreetAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetBlockStreetById([FromQuery] long id) => Ok(await _service.GetBlockStreetByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetBlockStreets([FromQuery] GetBlockStreetListReqDto request) => Ok(await _service.GetBlockStreetsAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadBlockStreetReport([FromQuery] BlockStreetReportRequestDto request)
        => this.Report(await _service.DownloadBlockStreetReportAsync(request), request.Format, "BlockStreetListing");

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateBlockStreet(long id, [FromBody] UpdateBlockStreetReqDto request) => Ok(await _service.UpdateBlockStreetAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteBlockStreet(long id) => Ok(await _service.DeleteBlockStreetAsync(id));
}
