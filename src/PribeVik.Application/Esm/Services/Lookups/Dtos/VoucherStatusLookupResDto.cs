/*
 * Id and name that GetVoucherStatusesAsync projects each active voucher status into.
 */
namespace PribeVik.Application.Esm.Services.Lookups.Dtos;

public class VoucherStatusLookupResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
}
