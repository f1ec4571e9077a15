/*
 * Lookup entity naming a payment clearing status, optional on Payment.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Fms;

public class PaymentClearingStatus : BaseEntity
{
    public string Name { get; set; } = null!;
}
