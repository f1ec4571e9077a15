/*
 * One journal line holding debit and credit amounts against an account id, with an optional party
 * id and description; no navigations are declared.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Fms;

public class GlJournalLine : BaseEntity
{
    public long JournalId { get; set; }
    public long AccountId { get; set; }
    public long? PartyId { get; set; }
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
    public string? Description { get; set; }
}
