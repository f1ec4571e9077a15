/*
 * Requests a page of bookings, adding to the members inherited from PageSortDto an optional Id, a
 * keyword, an active flag, and id and date-range filters.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class GetBookingListReqDto : PageSortDto
    {
        /// <summary>
        /// Each filter is nullable, so null can stand for "not set" apart from 0 or false.
        /// </summary>
        public long? Id { get; set; }
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public long? BookingStatusId { get; set; }
        public long? DealerId { get; set; }
        public long? PlotFileId { get; set; }

        // Booking date range
        public DateTime? BookingDateFrom { get; set; }
        public DateTime? BookingDateTo { get; set; }

        // Created date range
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
    }
}
