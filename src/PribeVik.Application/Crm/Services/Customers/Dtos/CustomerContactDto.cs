/*
 * Request and response shapes for customer contacts as used by CustomerContactService. Update
 * carries the editable fields and create adds CustomerId. The list and single results also expose
 * the contact type name and audit columns.
 */
using PribeVik.Common.Models.Requests;
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Crm.Services.Customers.Dtos
{
    public class UpdateCustomerContactReqDto
    {
        public long? ContactTypeId { get; set; }

        /// <summary>
        /// ContactValue is the only required field. [Required] also rejects an empty string, and a
        /// value over 150 characters fails validation.
        /// </summary>
        [Required]
        [MaxLength(150)]
        public string ContactValue { get; set; } = null!;

        public bool IsPrimary { get; set; }
        /// <summary>
        /// Defaults to true, so a create or update that omits IsActive leaves the contact active.
        /// Because updates are mapped onto the stored entity, omitting it on update sets the
        /// contact active again.
        /// </summary>
        public bool IsActive { get; set; } = true;
    }

    public class CreateCustomerContactReqDto : UpdateCustomerContactReqDto
    {
        public long CustomerId { get; set; }
    }

    public class CreateCustomerContactResDto
    {
        public long Id { get; set; }
        public long CustomerId { get; set; }
        public long? ContactTypeId { get; set; }
        public string ContactValue { get; set; } = null!;
        public bool IsPrimary { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    public class GetCustomerContactListReqDto : PageSortDto
    {
        public long? CustomerId { get; set; }
        public long? ContactTypeId { get; set; }
        public bool? IsPrimary { get; set; }
        public bool? IsActive { get; set; }
    }

    public class GetCustomerContactListResDto
    {
        public long Id { get; set; }
        public long CustomerId { get; set; }
        public long? ContactTypeId { get; set; }
        public string? ContactTypeName { get; set; }
        public string ContactValue { get; set; } = null!;
        public bool IsPrimary { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }

    public class GetCustomerContactResDto : GetCustomerContactListResDto
    {
    }
}
