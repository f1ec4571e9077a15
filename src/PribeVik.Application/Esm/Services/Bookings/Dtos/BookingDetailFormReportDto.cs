/*
 * Holds a single booking's detail form report as one flat record. It carries the booking header,
 * the price breakdown, the dealer and sale person, the plot location and features, the payment
 * plan terms, customer and voucher details, and paid and unpaid totals. Every related item is held
 * as a name or preformatted string rather than an id or nested object, so the record has no nested
 * objects to walk.
 */
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using System;
using System.Net.Http.Headers;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingDetailFormReportDto
    {
        public string? BookingNo { get; set; }
        public string? FormNumber { get; set; }
        public DateTime BookingDate { get; set; }
        public DateTime InstallmentStartDate { get; set; }
        public string? BookingStatusName { get; set; }
        public bool IsActive { get; set; }
        public string? NotesRef { get; set; }
        public string? Notes { get; set; }
        public string? RefferalDetails { get; set; }

        /// <summary>
        /// These fields are the booking's own prices, set by whoever fills the record; this class
        /// does not compute or check how GrossPrice, DiscountAmount, ProcessingFee and NetSalePrice
        /// relate.
        /// </summary>
        public decimal SizeBasePrice { get; set; }
        public decimal PremiumAmount { get; set; }
        public decimal GrossPrice { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public string? DiscountReason { get; set; }
        public decimal ProcessingFee { get; set; }
        public decimal NetSalePrice { get; set; }

        public string? DealerName { get; set; }
        public string? SalePersonName { get; set; }
        public string? PlotFileApplicationFormNo { get; set; }
        public string? BlockName { get; set; }
        public string? StreetName { get; set; }
        public string? PlotSizeName { get; set; }
        public string? PlotSizeMarlaSqYd { get; set; }
        public string? PlotUseTypeName { get; set; }
        public string? FeatureNames { get; set; }
        /// <summary>
        /// Plot-level prices sit beside the booking's own prices, so the two sets can differ within
        /// one record.
        /// </summary>
        public decimal PlotBasePrice { get; set; }
        public decimal PlotTotalPremium { get; set; }
        public decimal PlotTotalPrice { get; set; }

        public string? PaymentPlanName { get; set; }
        public string? PaymentPlanDescription { get; set; }
        public decimal PaymentPlanYears { get; set; }
        public int PaymentPlanInstallments { get; set; }
        public string? PaymentPlanFrequency { get; set; }

        /// <summary>
        /// Customers and vouchers each arrive as a single string, not as lists as in
        /// GetBookingListResDto.
        /// </summary>
        public string? CustomerDetails { get; set; }
        public string? VoucherDetails { get; set; }

        /// <summary>
        /// These are the same five totals as BookingPaidUnpaidSummaryDto, copied in flat.
        /// </summary>
        public decimal TotalDue { get; set; }
        public decimal TotalPaid { get; set; }
        public decimal TotalUnpaid { get; set; }
        public int PaidCount { get; set; }
        public int UnpaidCount { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
