/*
 * Holds the filters for a booking report, the same filters as GetBookingListReqDto without Id or
 * paging, plus an output format.
 */
using System;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingReportRequestDto
    {
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public long? BookingStatusId { get; set; }
        public long? DealerId { get; set; }
        public long? PlotFileId { get; set; }
        public DateTime? BookingDateFrom { get; set; }
        public DateTime? BookingDateTo { get; set; }
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
        /// <summary>
        /// Defaults to "pdf" when the request leaves it out.
        /// </summary>
        public string Format { get; set; } = "pdf";
    }
}
