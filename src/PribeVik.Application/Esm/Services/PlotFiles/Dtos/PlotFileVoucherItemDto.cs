/*
 * One voucher on a plot file with its due date, amount, optional discount and penalty, type and
 * status names, and an IsPaid flag. SeqNo may be null.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class PlotFileVoucherItemDto
{
    public long Id { get; set; }
    public string? VoucherNo { get; set; }
    public int? SeqNo { get; set; }
    public DateTime DueDate { get; set; }
    public decimal Amount { get; set; }
    public decimal? Discount { get; set; }
    public decimal? Penalty { get; set; }
    public string? VoucherTypeName { get; set; }
    public string? VoucherStatusName { get; set; }
    public bool IsPaid { get; set; }
}
