/*
 * Carries the input for changing a booking, with the same fields and the same length and count
 * limits as CreateBookingReqDto.
 */
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class UpdateBookingReqDto
    {
        /// <summary>
        /// BookingNo stays required and capped at 80 characters on update as well.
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

        [MaxLength(500)]
        public string? Notes { get; set; }

        /// <summary>
        /// IsActive has no initializer, so a body that omits it binds as false, whereas the create
        /// request defaults to true.
        /// </summary>
        public bool IsActive { get; set; }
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
        /// CustomerIds must again hold 1 to 3 entries, and duplicates count toward that limit.
        /// </summary>
        [Required]
        [MinLength(1, ErrorMessage = "At least one customer is required.")]
        [MaxLength(3, ErrorMessage = "Maximum 3 customers per booking.")]
        public List<long> CustomerIds { get; set; } = new();
    }
}
