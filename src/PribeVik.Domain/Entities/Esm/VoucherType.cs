/*
 * Lookup entity naming a voucher type, required by every Voucher.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class VoucherType : BaseEntity
{
    public string? Name { get; set; }
}
