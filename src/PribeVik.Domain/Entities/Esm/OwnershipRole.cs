/*
 * Lookup entity naming an ownership role, required by every BookingOwnership.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class OwnershipRole : BaseEntity
{
    public string? Name { get; set; }
}
