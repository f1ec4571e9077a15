/*
 * Represents one flattened row of a booking listing report, with customers joined into one
 * CustomerNames string and plot price plus paid and unpaid amounts as plain decimals.
 */
using System;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingListingReportItemDto
    {
        public string? BookingNo { get; set; }
        public DateTime BookingDate { get; set; }
        public DateTime InstallmentStartDate { get; set; }
        public decimal NetSalePrice { get; set; }
        public string? BookingStatusName { get; set; }
        public string? DealerName { get; set; }
        public string? PlotFileApplicationFormNo { get; set; }
        public string? PaymentPlanName { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// A single string holds all of a booking's customers, against the list in
        /// GetBookingListResDto.
        /// </summary>
        public string? CustomerNames { get; set; }
        public string? BlockName { get; set; }
        public string? PlotSizeName { get; set; }
        public decimal TotalPrice { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal UnpaidAmount { get; set; }
    }
}
