/*
 * Holds the totals and counts of a booking's paid and unpaid dues, with no link to the vouchers
 * behind them.
 */
namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingPaidUnpaidSummaryDto
    {
        public decimal TotalDue { get; set; }
        public decimal TotalPaid { get; set; }
        public decimal TotalUnpaid { get; set; }
        public int PaidCount { get; set; }
        public int UnpaidCount { get; set; }
    }
}
