/*
 * Request and response shapes for a customer's relationships with other people. Update holds the
 * editable fields and create adds CustomerId. Results add the customer and relationship type names
 * and the audit columns.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Crm.Services.Customers.Dtos
{
    public class UpdateCustomerRelationshipReqDto
    {
        /// <summary>
        /// This is a non-nullable long with no [Required], so an omitted value binds as 0 instead
        /// of failing validation.
        /// </summary>
        public long RelationshipTypeId { get; set; }
        /// <summary>
        /// No data annotations constrain the related-person strings, and the name may be left out
        /// of the request.
        /// </summary>
        public string? RelatedPersonName { get; set; }
        public string? RelatedPersonCNIC { get; set; }
        public string? RelatedPersonPhone { get; set; }
        public string? RelatedPersonEmail { get; set; }
        public string? RelatedPersonAddress { get; set; }
        /// <summary>
        /// Defaults to true when the body leaves it out.
        /// </summary>
        public bool IsActive { get; set; } = true;
    }

    public class CreateCustomerRelationshipReqDto : UpdateCustomerRelationshipReqDto
    {
        public long CustomerId { get; set; }
    }

    public class CreateCustomerRelationshipResDto
    {
        public long Id { get; set; }
        public long CustomerId { get; set; }
        public long RelationshipTypeId { get; set; }
        public string RelatedPersonName { get; set; } = null!;
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// Adds optional customer, relationship type and active filters to the paging and sorting from
    /// PageSortDto.
    /// </summary>
    public class GetCustomerRelationshipListReqDto : PageSortDto
    {
        public long? CustomerId { get; set; }
        public long? RelationshipTypeId { get; set; }
        public bool? IsActive { get; set; }
    }

    public class GetCustomerRelationshipListResDto
    {
        public long Id { get; set; }
        public long CustomerId { get; set; }
        public string? CustomerName { get; set; }
        public long RelationshipTypeId { get; set; }
        public string? RelationshipTypeName { get; set; }
        public string RelatedPersonName { get; set; } = null!;
        public string? RelatedPersonCNIC { get; set; }
        public string? RelatedPersonPhone { get; set; }
        public string? RelatedPersonEmail { get; set; }
        public string? RelatedPersonAddress { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }

    public class GetCustomerRelationshipResDto : GetCustomerRelationshipListResDto
    {
    }
}
