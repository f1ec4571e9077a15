/*
 * Holds one voucher as returned by both list methods of VoucherService, which build it with
 * AutoMapper from a Voucher loaded together with its status, type, booking and discount request.
 * It is a lighter form of GetVoucherResDto, without the applied dates and audit fields.
 */
namespace PribeVik.Application.Esm.Services.Vouchers.Dtos;

public class GetVoucherListResDto
{
    public long Id { get; set; }
    public string? VoucherNo { get; set; }
    public int? SeqNo { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime DueDate { get; set; }
    public decimal Amount { get; set; }
    public decimal? Discount { get; set; }
    public decimal? Penalty { get; set; }
    public bool IsActive { get; set; }
    public long VoucherTypeId { get; set; }
    /// <summary>
    /// null! only silences the nullable warning; the value stays null unless a mapper or caller
    /// assigns it, and the same holds for the other null! strings.
    /// </summary>
    public string VoucherTypeName { get; set; } = null!;
    public long VoucherStatusId { get; set; }
    public string VoucherStatusName { get; set; } = null!;
    public bool IsPaid { get; set; }
    public long BookingId { get; set; }
    public string BookingNo { get; set; } = null!;
    /// <summary>
    /// Null when no discount data is mapped for the voucher.
    /// </summary>
    public VoucherPlotFileDiscountDto? PlotFileDiscount { get; set; }
    public DateTime CreatedDate { get; set; }
}
