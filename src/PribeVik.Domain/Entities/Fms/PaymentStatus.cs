/*
 * Lookup entity naming a payment status, required by every Payment.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Fms;

public class PaymentStatus : BaseEntity
{
    public string Name { get; set; } = null!;
}
