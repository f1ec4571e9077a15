/*
 * A voucher under one booking: number and sequence, issue and due dates, amount, optional discount
 * and penalty with the dates they were applied, type, status, and an optional linked discount
 * request.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class Voucher : BaseEntity
{
    public string? VoucherNo { get; set; }
    public int? SeqNo { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime DueDate { get; set; }
    public decimal Amount { get; set; }
    /// <summary>
    /// Discount and Penalty are stored beside Amount; no net amount is computed in this type.
    /// </summary>
    public decimal? Discount { get; set; }
    public DateTime? DiscountAppliedDate { get; set; }
    public decimal? Penalty { get; set; }
    public DateTime? PenaltyAppliedDate { get; set; }
    public long VoucherTypeId { get; set; }
    public VoucherType? VoucherType { get; set; }
    public long VoucherStatusId { get; set; }
    public VoucherStatus? VoucherStatus { get; set; }
    public long BookingId { get; set; }
    public Booking? Booking { get; set; }
    public long? PlotFileDiscountRequestId { get; set; }
    public PlotFileDiscountRequest? PlotFileDiscountRequest { get; set; }
}
