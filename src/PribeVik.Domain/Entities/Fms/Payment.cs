/*
 * A payment with a name, party, date, amount, credit flag, method and status, plus an optional
 * instrument method and clearing status.
 */
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Entities.Crm;

namespace PribeVik.Domain.Entities.Fms;

public class Payment : BaseEntity
{
    public string? Name { get; set; }
    public long PartyId { get; set; }
    /// <summary>
    /// Party is typed as Customer, so PartyId refers to a Customer row.
    /// </summary>
    public Customer? Party { get; set; }
    public DateTime PaymentDate { get; set; }
    public decimal Amount { get; set; }
    /// <summary>
    /// The direction is carried by this flag; Amount itself has no sign rule in this type.
    /// </summary>
    public bool IsCredit { get; set; }
    public long PaymentMethodId { get; set; }
    public PaymentMethod? PaymentMethod { get; set; }
    public long PaymentStatusId { get; set; }
    public PaymentStatus? PaymentStatus { get; set; }
    public long? PaymentInstrumentMethodId { get; set; }
    public PaymentInstrumentMethod? PaymentInstrumentMethod { get; set; }
    public long? PaymentClearingStatusId { get; set; }
    public PaymentClearingStatus? PaymentClearingStatus { get; set; }
}
