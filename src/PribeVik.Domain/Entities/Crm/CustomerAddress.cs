/*
 * One postal address of a customer, with a required first line, optional type and country lookups,
 * and two flags for primary use and default use on documents.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Crm;

public class CustomerAddress : BaseEntity
{
    public long CustomerId { get; set; }
    public Customer? Customer { get; set; }
    public long? AddressTypeId { get; set; }
    public AddressType? AddressType { get; set; }
    public string AddressLine1 { get; set; } = null!;
    public string? AddressLine2 { get; set; }
    public string? City { get; set; }
    public string? State { get; set; }
    public string? PostalCode { get; set; }
    public long? CountryId { get; set; }
    public Country? Country { get; set; }
    /// <summary>
    /// IsPrimary and IsDefaultForDocuments are independent flags, so one address may carry either
    /// one or both.
    /// </summary>
    public bool IsPrimary { get; set; }
    public bool IsDefaultForDocuments { get; set; }
}
