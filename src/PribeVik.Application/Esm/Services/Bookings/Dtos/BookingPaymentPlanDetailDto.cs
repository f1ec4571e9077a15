/*
 * Carries the payment plan terms shown with a booking.
 */
namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingPaymentPlanDetailDto
    {
        public long Id { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string? Description { get; set; }
        public decimal YearsDuration { get; set; }
        /// <summary>
        /// Defaults to "Month" when not set.
        /// </summary>
        public string FrequencyUnit { get; set; } = "Month";
        public int TotalInstallments { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? SplitDownPayment { get; set; }
    }
}
