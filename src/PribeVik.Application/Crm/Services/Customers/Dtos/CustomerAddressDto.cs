/*
 * Request and response shapes for customer addresses. The update DTO holds the editable fields and
 * the create DTO adds only CustomerId, so an address's owner is set only at creation. Validation
 * comes from data annotations. Because implicit required-ness is switched off at startup, only
 * AddressLine1 is mandatory and the other strings are merely length-capped.
 */
using PribeVik.Common.Models.Requests;
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Crm.Services.Customers.Dtos
{
    public class UpdateCustomerAddressReqDto
    {
        public long? AddressTypeId { get; set; }

        [Required]
        [MaxLength(300)]
        public string AddressLine1 { get; set; } = null!;

        [MaxLength(300)]
        public string? AddressLine2 { get; set; }

        [MaxLength(100)]
        public string? City { get; set; }

        [MaxLength(100)]
        public string? State { get; set; }

        [MaxLength(20)]
        public string? PostalCode { get; set; }

        public long? CountryId { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsDefaultForDocuments { get; set; }
        /// <summary>
        /// A body that omits IsActive binds the default true, so addresses are active unless false
        /// is sent explicitly. IsPrimary and IsDefaultForDocuments default to false.
        /// </summary>
        public bool IsActive { get; set; } = true;
    }

    public class CreateCustomerAddressReqDto : UpdateCustomerAddressReqDto
    {
        public long CustomerId { get; set; }
    }

    public class CreateCustomerAddressResDto
    {
        public long Id { get; set; }
        public long CustomerId { get; set; }
        public long? AddressTypeId { get; set; }
        public string AddressLine1 { get; set; } = null!;
        public string? City { get; set; }
        public long? CountryId { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsDefaultForDocuments { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// Paging and sorting come from PageSortDto. Each nullable filter lets an unfiltered request
    /// (null) be told apart from an explicit false or id.
    /// </summary>
    public class GetCustomerAddressListReqDto : PageSortDto
    {
        public long? CustomerId { get; set; }
        public long? AddressTypeId { get; set; }
        public bool? IsPrimary { get; set; }
        public bool? IsDefaultForDocuments { get; set; }
        public bool? IsActive { get; set; }
    }

    public class GetCustomerAddressListResDto
    {
        public long Id { get; set; }
        public long CustomerId { get; set; }
        public long? AddressTypeId { get; set; }
        public string? AddressTypeName { get; set; }
        public string AddressLine1 { get; set; } = null!;
        public string? AddressLine2 { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? PostalCode { get; set; }
        public long? CountryId { get; set; }
        public string? CountryName { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsDefaultForDocuments { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }

    /// <summary>
    /// Has the same fields as the list item, so a single record and a list row serialize alike.
    /// </summary>
    public class GetCustomerAddressResDto : GetCustomerAddressListResDto
    {
    }
}
