/*
 * Join row linking a dealer to an optional sign-in User account.
 */
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class DealerUser : BaseEntity
{
    public long DealerId { get; set; }
    public Dealer? Dealer { get; set; }
    public long? UserId { get; set; }
    public User? User { get; set; }
}
