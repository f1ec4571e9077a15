/*
 * A bank account with a required name, type and currency code, and an optional GL account id with
 * no navigation property.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Fms;

public class BankAccount : BaseEntity
{
    public string Name { get; set; } = null!;
    public long BankAccountTypeId { get; set; }
    public BankAccountType? BankAccountType { get; set; }
    public long? GLAccountId { get; set; }
    public string CurrencyCode { get; set; } = null!;
}
