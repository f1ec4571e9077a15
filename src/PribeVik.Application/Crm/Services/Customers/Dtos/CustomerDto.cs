/*
 * Request, response and report shapes for customers. Create and update share one class, so both
 * accept the same fields and annotations, including an uploaded image file. Responses return the
 * image as a string and add the type name, audit columns and booking ownership. The report request
 * takes the list filters without paging, plus an output format.
 */
using PribeVik.Common.Models.Requests;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Crm.Services.Customers.Dtos
{
    public class CreateCustomerReqDto
    {
        /// <summary>
        /// Only FirstName is required, because startup turns off the implicit required check for
        /// non-nullable strings. The other names, CNIC and Email are optional and only
        /// length-checked.
        /// </summary>
        [Required]
        [MaxLength(200)]
        public string FirstName { get; set; } = null!;

        [MaxLength(200)]
        public string? MiddleName { get; set; }

        [MaxLength(200)]
        public string? LastName { get; set; }

        [MaxLength(30)]
        public string? CNIC { get; set; }

        /// <summary>
        /// When present, Email must pass the [EmailAddress] check; null is accepted.
        /// </summary>
        [MaxLength(150)]
        [EmailAddress]
        public string? Email { get; set; }

        public long? CustomerTypeId { get; set; }

        /// <summary>
        /// An IFormFile binds from multipart form data, so a request that carries an image is sent
        /// as a form rather than as JSON. The response types expose ImageUrl as a string instead.
        /// </summary>
        public IFormFile? ImageUrl { get; set; }

        public bool IsActive { get; set; } = true;
    }

    public class CreateCustomerResDto
    {
        public long Id { get; set; }
        public string FirstName { get; set; } = null!;
        public string? MiddleName { get; set; }
        public string? LastName { get; set; }
        public string? CNIC { get; set; }
        public string? Email { get; set; }
        public string? ImageUrl { get; set; }
        public long? CustomerTypeId { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    public class UpdateCustomerReqDto : CreateCustomerReqDto
    {
    }

    public class GetCustomerListReqDto : PageSortDto
    {
        public long? Id { get; set; }
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public long? CustomerTypeId { get; set; }
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
    }

    public class CustomerPurchasedBookingDto
    {
        public long BookingId { get; set; }
        public string? BookingNo { get; set; }
        public DateTime BookingDate { get; set; }
        public string? BookingStatusName { get; set; }
        /// <summary>
        /// Kept as a decimal so fractional shares such as 33.33 are held without binary rounding.
        /// </summary>
        public decimal SharePct { get; set; }
        public string? OwnershipRoleName { get; set; }
    }

    public class GetCustomerListResDto
    {
        public long Id { get; set; }
        public string FirstName { get; set; } = null!;
        public string? MiddleName { get; set; }
        public string? LastName { get; set; }
        public string? CNIC { get; set; }
        public string? Email { get; set; }
        public long? CustomerTypeId { get; set; }
        public string? CustomerTypeName { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
        /// <summary>
        /// Initialised to an empty list, so callers can iterate it without a null check when there
        /// are no bookings.
        /// </summary>
        public List<CustomerPurchasedBookingDto> PurchasedBookings { get; set; } = new();
    }

    public class GetCustomerResDto : GetCustomerListResDto
    {
        public string? ImageUrl { get; set; }
    }

    public class CustomerReportRequestDto
    {
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public long? CustomerTypeId { get; set; }
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
        /// <summary>
        /// Format is a plain string. Unlike GetCustomerListReqDto, this request has no paging and
        /// no Id filter.
        /// </summary>
        public string? Format { get; set; }
    }

    public class CustomerListingReportItemDto
    {
        public string FirstName { get; set; } = null!;
        public string? MiddleName { get; set; }
        public string? LastName { get; set; }
        public string? CNIC { get; set; }
        public string? Email { get; set; }
        public string? CustomerTypeName { get; set; }
        public bool IsActive { get; set; }
    }
}
