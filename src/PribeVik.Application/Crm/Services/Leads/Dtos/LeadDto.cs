/*
 * Request and response shapes for creating, reading, listing and updating leads. The two request
 * types carry the same data-annotation limits and an optional uploaded image file. The read types
 * carry the stored image reference as a string, which the lead service replaces with a signed URL
 * when it can. The list request inherits paging and sorting fields and adds optional filters, each
 * applied only when set.
 */
using PribeVik.Common.Models.Requests;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Crm.Services.Leads.Dtos
{
    /// <summary>
    /// Input for creating a lead; FirstName is the only required field, and every string is capped
    /// by its MaxLength attribute.
    /// </summary>
    public class CreateLeadReqDto
    {
        [Required]
        [MaxLength(200)]
        public string FirstName { get; set; }

        [MaxLength(200)]
        public string? LastName { get; set; }

        [MaxLength(150)]
        [EmailAddress]
        public string? Email { get; set; }

        [MaxLength(30)]
        public string? Phone { get; set; }

        [MaxLength(200)]
        public string? Company { get; set; }

        [MaxLength(100)]
        public string? Source { get; set; }

        [MaxLength(500)]
        public string? Notes { get; set; }

        /// <summary>
        /// Null or 0 leaves the lead unassigned, and the service also stores null when no user has
        /// this id.
        /// </summary>
        public long? AssignedToUserId { get; set; }

        /// <summary>
        /// Carries the uploaded file itself, not a URL; a null or zero-length file means no image
        /// is stored.
        /// </summary>
        public IFormFile? ProfileImageUrl { get; set; }

        /// <summary>
        /// Defaults to true, so a create request that omits it produces an active lead.
        /// </summary>
        public bool IsActive { get; set; } = true;
    }

    public class CreateLeadResDto
    {
        public long Id { get; set; }
        public string FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Company { get; set; }
        public string? Source { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    public class GetLeadListReqDto : PageSortDto
    {
        public long? Id { get; set; }
        /// <summary>
        /// Matched as a substring against first name, last name, email, phone, company and source;
        /// a lead matches if any one of them contains it.
        /// </summary>
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public string? Source { get; set; }
        public long? AssignedToUserId { get; set; }
        /// <summary>
        /// CreatedFrom and CreatedTo are both inclusive bounds on CreatedDate.
        /// </summary>
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
    }

    public class GetLeadListResDto
    {
        public long Id { get; set; }
        public string FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Company { get; set; }
        public string? Source { get; set; }
        /// <summary>
        /// Returned as a signed blob URL when one can be made, otherwise as the stored path.
        /// </summary>
        public string? ProfileImageUrl { get; set; }
        public long? AssignedToUserId { get; set; }
        public string? AssignedToUserName { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }

    public class GetLeadResDto
    {
        public long Id { get; set; }
        public string FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Company { get; set; }
        public string? Source { get; set; }
        public string? Notes { get; set; }
        public string? ProfileImageUrl { get; set; }
        public long? AssignedToUserId { get; set; }
        public string? AssignedToUserName { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }

    public class UpdateLeadReqDto
    {
        [Required]
        [MaxLength(200)]
        public string FirstName { get; set; }

        [MaxLength(200)]
        public string? LastName { get; set; }

        [MaxLength(150)]
        [EmailAddress]
        public string? Email { get; set; }

        [MaxLength(30)]
        public string? Phone { get; set; }

        [MaxLength(200)]
        public string? Company { get; set; }

        [MaxLength(100)]
        public string? Source { get; set; }

        [MaxLength(500)]
        public string? Notes { get; set; }

        public long? AssignedToUserId { get; set; }

        /// <summary>
        /// Has no initializer, so an omitted value binds as false.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Optional replacement image; once a new file uploads, the previously stored image is
        /// deleted.
        /// </summary>
        public IFormFile? ProfileImageUrl { get; set; }
    }
}
