/*
 * Id and name that GetVoucherTypesAsync projects each active voucher type into.
 */
namespace PribeVik.Application.Esm.Services.Lookups.Dtos;

public class VoucherTypeLookupResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
}
