/*
 * Lookup entity naming a voucher status, required by every Voucher.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class VoucherStatus : BaseEntity
{
    public string? Name { get; set; }
}
