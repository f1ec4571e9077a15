/*
 * Partial update for one voucher: UpdateVoucherAsync copies each non-null field and keeps the
 * stored value for each null one.
 */
namespace PribeVik.Application.Esm.Services.Vouchers.Dtos;

public class UpdateVoucherReqDto
{
    public long? VoucherStatusId { get; set; }
    public decimal? Discount { get; set; }
    public DateTime? DiscountAppliedDate { get; set; }
    public decimal? Penalty { get; set; }
    public DateTime? PenaltyAppliedDate { get; set; }
    public bool? IsActive { get; set; }
}
