/*
 * A person related to a customer, stored as a plain name with optional CNIC, phone, email and
 * address text rather than as a Customer row.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Crm;

public class CustomerRelationship : BaseEntity
{
    public long CustomerId { get; set; }
    public Customer? Customer { get; set; }
    /// <summary>
    /// Not nullable, unlike most lookup links here, so every relationship needs a RelationshipType.
    /// </summary>
    public long RelationshipTypeId { get; set; }
    public RelationshipType? RelationshipType { get; set; }
    public string RelatedPersonName { get; set; } = null!;
    public string? RelatedPersonCNIC { get; set; }
    public string? RelatedPersonPhone { get; set; }
    public string? RelatedPersonEmail { get; set; }
    public string? RelatedPersonAddress { get; set; }
}
