/*
 * Represents one row of the booking list. Core booking fields and related names are carried flat,
 * and much of the same data is also grouped into nested column and detail objects. The same value
 * can therefore appear twice, such as BookingNo here and again inside Booking.
 */
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class GetBookingListResDto
    {
        public long Id { get; set; }
        public string? BookingNo { get; set; }
        public DateTime BookingDate { get; set; }
        public DateTime InstallmentStartDate { get; set; }
        public decimal NetSalePrice { get; set; }

        public long BookingStatusId { get; set; }
        public string? BookingStatusName { get; set; }

        public long? DealerId { get; set; }
        public string? DealerName { get; set; }

        public long PlotFileId { get; set; }
        public string? PlotFileApplicationFormNo { get; set; }

        public long PaymentPlanId { get; set; }
        public string? PaymentPlanName { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Both lists start empty, not null.
        /// </summary>
        public List<BookingCustomerOwnershipDto> Customers { get; set; } = new();
        public List<BookingVoucherItemDto> Vouchers { get; set; } = new();

        /// <summary>
        /// The nested parts are nullable and have no initializer, so each stays null until set,
        /// unlike the two lists above.
        /// </summary>
        public BookingListBookingColumnDto? Booking { get; set; }
        public BookingListPlanColumnDto? Plan { get; set; }
        public BookingListCustomerColumnDto? Customer { get; set; }
        public BookingListLocationColumnDto? Location { get; set; }
        public PlotFileListPricingDto? Pricing { get; set; }
        /// <summary>
        /// PaidUnpaid and PaidUnpaidSummary share five totals; PaidUnpaid also carries the
        /// installment start month and year as text.
        /// </summary>
        public BookingListPaidUnpaidColumnDto? PaidUnpaid { get; set; }
        public BookingPlotFileDetailDto? PlotFileDetails { get; set; }
        public BookingPaymentPlanDetailDto? PaymentPlanDetails { get; set; }
        public BookingPaidUnpaidSummaryDto? PaidUnpaidSummary { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }
}
