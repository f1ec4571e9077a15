/*
 * Exposes booking endpoints for authenticated callers, forwarding each to the booking service.
 * Besides CRUD it offers two downloads, a listing report and a per-booking detail form, both
 * rendered by the Report helper. A further action sends a list of customer ids as a booking's
 * ownerships.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Bookings.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class BookingController : ControllerBase
{
    private readonly IBookingService _service;

    public BookingController(IBookingService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreateBooking([FromBody] CreateBookingReqDto request) => Ok(await _service.CreateBookingAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetBookingById([FromQuery] long id) => Ok(await _service.GetBookingByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetBookings([FromQuery] GetBookingListReqDto request) => Ok(await _service.GetBookingsAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadBookingReport([FromQuery] BookingReportRequestDto request)
        => this.Report(await _service.DownloadBookingReportAsync(request), request.Format, "BookingListing");

    [HttpGet]
    public async Task<IActionResult> DownloadBookingDetailForm([FromQuery] long bookingId, [FromQuery] string format)
        => this.Report(await _service.DownloadBookingDetailFormAsync(bookingId, format), format, "BookingDetailForm");

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateBooking(long id, [FromBody] UpdateBookingReqDto request) => Ok(await _service.UpdateBookingAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteBooking(long id) => Ok(await _service.DeleteBookingAsync(id));

    [HttpPut("{bookingId}")]
    public async Task<IActionResult> UpdateOwnerships(long bookingId, [FromBody] IList<long> customerIds) => Ok(await _service.UpdateOwnershipsAsync(bookingId, customerIds));
}
