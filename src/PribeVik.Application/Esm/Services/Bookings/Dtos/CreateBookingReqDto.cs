/*
 * Carries the input for creating a booking, with DataAnnotations attributes that set presence,
 * length and count limits on its fields.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class CreateBookingReqDto
    {
        /// <summary>
        /// BookingNo must be present and at most 80 characters; the null! initializer only silences
        /// the nullable warning and gives no real default.
        /// </summary>
        [Required]
        [MaxLength(80)]
        public string BookingNo { get; set; } = null!;

        [Required]
        public DateTime BookingDate { get; set; }

        [Required]
        public DateTime InstallmentStartDate { get; set; }

        public string? FormNumber { get; set; }

        public string? NotesRef { get; set; }

        [Required]
        public decimal SizeBasePrice { get; set; }

        public decimal PremiumAmount { get; set; }

        [Required]
        public decimal GrossPrice { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal ProcessingFee { get; set; }

        [Required]
        public decimal NetSalePrice { get; set; }

        public decimal DiscountPercent { get; set; }
        public string? DiscountReason { get; set; }
        public long? DiscountApprovedByUserId { get; set; }
        public string? RefferalDetails { get; set; }

        /// <summary>
        /// Notes is optional but capped at 500 characters.
        /// </summary>
        [MaxLength(500)]
        public string? Notes { get; set; }

        public long? CustomerNextOfKinId { get; set; }

        [Required]
        public long BookingStatusId { get; set; }

        public long? DealerId { get; set; }
        public long? SalePersonId { get; set; }

        [Required]
        public long PlotFileId { get; set; }

        [Required]
        public long PaymentPlanId { get; set; }

        /// <summary>
        /// Defaults to true, so a create request that omits IsActive yields an active booking;
        /// UpdateBookingReqDto has no such default.
        /// </summary>
        public bool IsActive { get; set; } = true;

        /// <summary>
        /// The length attributes count entries, so 1 to 3 ids pass and an empty list fails
        /// MinLength even though it is not null. Duplicates are counted too, so [5, 5] passes as
        /// two entries.
        /// </summary>
        [Required]
        [MinLength(1, ErrorMessage = "At least one customer is required.")]
        [MaxLength(3, ErrorMessage = "Maximum 3 customers per booking.")]
        public List<long> CustomerIds { get; set; } = new();
    }
}
