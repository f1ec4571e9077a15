/*
 * Defines small column groups for the booking list; GetBookingListResDto holds one of each as a
 * nested property, regrouping fields that the same class also carries flat.
 */
namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingListBookingColumnDto
    {
        public string? BookingNo { get; set; }
        public DateTime BookingDate { get; set; }
    }

    public class BookingListPlanColumnDto
    {
        public string? Name { get; set; }
        public decimal YearsDuration { get; set; }
        /// <summary>
        /// Defaults to "Month" when not set, the same default as BookingPaymentPlanDetailDto.
        /// </summary>
        public string FrequencyUnit { get; set; } = "Month";
    }

    public class BookingListCustomerColumnDto
    {
        public string? CustomerName { get; set; }
        public string? CNIC { get; set; }
        public string? OwnershipRoleName { get; set; }
    }

    public class BookingListLocationColumnDto
    {
        public string? BlockName { get; set; }
        public string? PlotSizeName { get; set; }
    }

    public class BookingListPaidUnpaidColumnDto
    {
        public decimal TotalDue { get; set; }
        public decimal TotalPaid { get; set; }
        public decimal TotalUnpaid { get; set; }
        public int PaidCount { get; set; }
        public int UnpaidCount { get; set; }
        /// <summary>
        /// Holds the installment start as a month-and-year string rather than as a DateTime.
        /// </summary>
        public string? InstallmentStartDateMonthYear { get; set; }
    }
}
