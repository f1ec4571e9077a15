/*
 * Holds the full detail of one voucher for GetVoucherByIdAsync, which fills it with AutoMapper
 * from a Voucher loaded with its status, type, booking and discount request. Beyond the list form
 * it adds the dates on which the discount and penalty were applied, plus the created-by,
 * modified-date and modified-by audit fields.
 */
namespace PribeVik.Application.Esm.Services.Vouchers.Dtos;

public class GetVoucherResDto
{
    public long Id { get; set; }
    public string? VoucherNo { get; set; }
    public int? SeqNo { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime DueDate { get; set; }
    public decimal Amount { get; set; }
    public decimal? Discount { get; set; }
    /// <summary>
    /// UpdateVoucherAsync can set this date but cannot reset it to null, and the same holds for
    /// PenaltyAppliedDate.
    /// </summary>
    public DateTime? DiscountAppliedDate { get; set; }
    public decimal? Penalty { get; set; }
    public DateTime? PenaltyAppliedDate { get; set; }
    public bool IsActive { get; set; }
    public long VoucherTypeId { get; set; }
    public string VoucherTypeName { get; set; } = null!;
    public long VoucherStatusId { get; set; }
    public string VoucherStatusName { get; set; } = null!;
    public bool IsPaid { get; set; }
    public long BookingId { get; set; }
    public string BookingNo { get; set; } = null!;
    public VoucherPlotFileDiscountDto? PlotFileDiscount { get; set; }
    public DateTime CreatedDate { get; set; }
    /// <summary>
    /// The audit fields are nullable, so a voucher may have no recorded creator or modification.
    /// </summary>
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
}
