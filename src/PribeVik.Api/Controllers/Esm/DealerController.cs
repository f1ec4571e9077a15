/*
 * Handles dealer endpoints by forwarding to the dealer service. Create and update bind form data,
 * reads and deletes use ids, and a report download goes through the Report helper with the name
 * "DealerListing".
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dealers.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class DealerController : ControllerBase
{
    private readonly IDealerService _service;

    public DealerController(IDealerService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateDealer([FromForm] CreateDealerReqDto request) => Ok(await _service.CreateDealerAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetDealerById([FromQuery] long id) => Ok(await _service.GetDealerByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetDealers([FromQuery] GetDealerListReqDto request) => Ok(await _service.GetDealersAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadDealerReport([FromQuery] DealerReportRequestDto request)
        => this.Report(await _service.DownloadDealerReportAsync(request), request.Format, "DealerListing");

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateDealer(long id, [FromForm] UpdateDealerReqDto request) => Ok(await _service.UpdateDealerAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteDealer(long id) => Ok(await _service.DeleteDealerAsync(id));
}
