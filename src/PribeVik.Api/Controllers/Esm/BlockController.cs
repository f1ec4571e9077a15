/*
 * Exposes block create, read, list, update, delete and report-download endpoints, forwarding each
 * to the block service. All actions except the download wrap the result in 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Blocks.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class BlockController : ControllerBase
{
    private readonly IBlockService _service;

    public BlockController(IBlockService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateBlock([FromBody] CreateBlockReqDto request) => Ok(await _service.CreateBlockAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetBlockById([FromQuery] long id) => Ok(await _service.GetBlockByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetBlocks([FromQuery] GetBlockListReqDto request) => Ok(await _service.GetBlocksAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateBlock(long id, [FromBody] UpdateBlockReqDto request) => Ok(await _service.UpdateBlockAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteBlock(long id) => Ok(await _service.DeleteBlockAsync(id));

    [HttpGet]
    public async Task<IActionResult> DownloadBlockReport([FromQuery] BlockReportRequestDto request)
        => this.Report(await _service.DownloadBlockReportAsync(request), request.Format, "BlockListing");
}
