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
    {
        var response = await _service.DownloadBookingReportAsync(request);
        var (contentType, extension) = ReportFile.For(request.Format);
        return response.IsSuccess ? File(response.Result!, contentType, "BookingListing" + extension) : Ok(response);
    }

    [HttpGet]
    public async Task<IActionResult> DownloadBookingDetailForm([FromQuery] long bookingId, [FromQuery] string format)
    {
        var response = await _service.DownloadBookingDetailFormAsync(bookingId, format);
        var (contentType, extension) = ReportFile.For(format);
        return response.IsSuccess ? File(response.Result!, contentType, "BookingDetailForm" + extension) : Ok(response);
    }

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateBooking(long id, [FromBody] UpdateBookingReqDto request) => Ok(await _service.UpdateBookingAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteBooking(long id) => Ok(await _service.DeleteBookingAsync(id));

    [HttpPut("{bookingId}")]
    public async Task<IActionResult> UpdateOwnerships(long bookingId, [FromBody] IList<long> customerIds) => Ok(await _service.UpdateOwnershipsAsync(bookingId, customerIds));
}
