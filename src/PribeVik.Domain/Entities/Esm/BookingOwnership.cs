/*
 * Links one customer to one booking under an OwnershipRole with a percentage share; the same rows
 * appear from the customer side as Customer.BookingOwnerships.
 */
using PribeVik.Domain.Entities.Crm;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class BookingOwnership : BaseEntity
{
    public long BookingId { get; set; }
    public Booking? Booking { get; set; }
    public long CustomerId { get; set; }
    public Customer? Customer { get; set; }
    public long OwnershipRoleId { get; set; }
    public OwnershipRole? Role { get; set; }
    public decimal SharePct { get; set; }
}
