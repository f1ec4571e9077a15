/*
 * One free-text contact value of a customer, typed by an optional ContactType and flagged as
 * primary or not.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Crm;

public class CustomerContact : BaseEntity
{
    public long CustomerId { get; set; }
    public Customer? Customer { get; set; }
    public long? ContactTypeId { get; set; }
    public ContactType? ContactType { get; set; }
    public string ContactValue { get; set; } = null!;
    public bool IsPrimary { get; set; }
}
