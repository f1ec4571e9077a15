/*
 * Declares the asynchronous booking contract: create, get by id, list, report download, update and
 * delete, plus a per-booking detail form download and a replacement of the customers linked to a
 * booking.
 */
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IBookingService
{
    Task<Response<CreateBookingResDto>> CreateBookingAsync(CreateBookingReqDto request);
    Task<Response<GetBookingResDto>> GetBookingByIdAsync(long id);
    Task<Response<ResponseListDto<GetBookingListResDto>>> GetBookingsAsync(GetBookingListReqDto request);
    Task<Response<byte[]>> DownloadBookingReportAsync(BookingReportRequestDto request);
    /// <summary>
    /// Unlike the report download, this takes a single booking id and a free-text format string
    /// instead of a request DTO.
    /// </summary>
    Task<Response<byte[]>> DownloadBookingDetailFormAsync(long bookingId, string format);
    Task<Response<bool>> UpdateBookingAsync(long id, UpdateBookingReqDto request);
    Task<Response<bool>> DeleteBookingAsync(long id);
    /// <summary>
    /// Takes the booking id and a list of customer ids.
    /// </summary>
    Task<Response<bool>> UpdateOwnershipsAsync(long bookingId, IList<long> customerIds);

}
