/*
 * Lets authenticated callers read, list, update and delete vouchers through the injected voucher
 * service, returning each result in a 200 response. No action here creates a voucher.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Vouchers.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class VoucherController : ControllerBase
{
    private readonly IVoucherService _service;

    public VoucherController(IVoucherService service)
    {
        _service = service;
    }

    [HttpGet]
    public async Task<IActionResult> GetVoucherById([FromQuery] long id) => Ok(await _service.GetVoucherByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetVouchers([FromQuery] GetVoucherListReqDto request) => Ok(await _service.GetVouchersAsync(request));

    /// <summary>
    /// Filters by the booking the vouchers belong to, so the query value is a booking id rather
    /// than a voucher id.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetVouchersByBookingId([FromQuery] long bookingId) => Ok(await _service.GetVouchersByBookingIdAsync(bookingId));

    /// <summary>
    /// The voucher id is taken from the path segment after the action name, and the changes from
    /// the body.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateVoucher(long id, [FromBody] UpdateVoucherReqDto request) => Ok(await _service.UpdateVoucherAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteVoucher(long id) => Ok(await _service.DeleteVoucherAsync(id));
}
