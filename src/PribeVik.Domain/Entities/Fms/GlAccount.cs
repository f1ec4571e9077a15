/*
 * A general ledger account with a code, name and type; ParentAccountId holds an optional parent
 * account id, and IsControlAccount flags control accounts.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Fms;

public class GlAccount : BaseEntity
{
    public string AccountCode { get; set; } = null!;
    public string AccountName { get; set; } = null!;
    public long GlAccountTypeId { get; set; }
    public GlAccountType? GlAccountType { get; set; }
    public long? ParentAccountId { get; set; }
    public bool IsControlAccount { get; set; }
}
