/*
 * Returns a created booking: every field of CreateBookingReqDto except the customer list, plus Id
 * and CreatedDate.
 */
using System;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class CreateBookingResDto
    {
        /// <summary>
        /// Id and CreatedDate have no counterpart in the request.
        /// </summary>
        public long Id { get; set; }
        public string? BookingNo { get; set; }
        public DateTime BookingDate { get; set; }
        public DateTime InstallmentStartDate { get; set; }
        public string? FormNumber { get; set; }
        public string? NotesRef { get; set; }
        public decimal SizeBasePrice { get; set; }
        public decimal PremiumAmount { get; set; }
        public decimal GrossPrice { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal ProcessingFee { get; set; }
        public decimal NetSalePrice { get; set; }
        public decimal DiscountPercent { get; set; }
        public string? DiscountReason { get; set; }
        public long? DiscountApprovedByUserId { get; set; }
        public string? RefferalDetails { get; set; }
        public string? Notes { get; set; }
        public bool IsActive { get; set; }
        public long? CustomerNextOfKinId { get; set; }
        /// <summary>
        /// Related status, dealer, sale person, plot file and plan come back only as ids, with no
        /// names, unlike GetBookingResDto.
        /// </summary>
        public long BookingStatusId { get; set; }
        public long? DealerId { get; set; }
        public long? SalePersonId { get; set; }
        public long PlotFileId { get; set; }
        public long PaymentPlanId { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
