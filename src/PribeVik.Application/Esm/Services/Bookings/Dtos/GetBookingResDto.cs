/*
 * Gives the full view of one booking: every field the create request takes, with names beside the
 * status, dealer, sale person, plot file and payment plan ids, plus audit fields, tenant id and
 * owning customers.
 */
using System;
using System.Collections.Generic;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class GetBookingResDto
    {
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
        public long BookingStatusId { get; set; }
        public string? BookingStatusName { get; set; }
        public long? DealerId { get; set; }
        public string? DealerName { get; set; }
        public long? SalePersonId { get; set; }
        public string? SalePersonName { get; set; }
        public long PlotFileId { get; set; }
        public string? PlotFileApplicationFormNo { get; set; }
        public long PaymentPlanId { get; set; }
        public string? PaymentPlanName { get; set; }
        /// <summary>
        /// CreatedBy, ModifiedDate and ModifiedBy are nullable, so a booking that was never changed
        /// can hold null in its modified fields.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
        /// <summary>
        /// TenantId appears here but in none of the list, create or update DTOs.
        /// </summary>
        public long TenantId { get; set; }
        /// <summary>
        /// Customers come back as ownership records with share and role, not as the bare ids sent
        /// in CustomerIds; the list starts empty.
        /// </summary>
        public List<BookingCustomerOwnershipDto> Customers { get; set; } = new();
    }
}
