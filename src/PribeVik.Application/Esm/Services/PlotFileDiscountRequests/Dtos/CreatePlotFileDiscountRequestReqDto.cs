/*
 * Input for asking a discount on one installment of a plot file: the amount is required, a percent
 * is optional, and the reason and remarks are capped at 500 and 2000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class CreatePlotFileDiscountRequestReqDto
{
    [Required]
    public long PlotFileId { get; set; }
    [Required]
    public int InstallmentNumber { get; set; }
    [Required]
    public decimal DiscountAmount { get; set; }
    public decimal? DiscountPercent { get; set; }
    [MaxLength(500)]
    public string? DiscountReason { get; set; }
    [MaxLength(2000)]
    public string? RequestRemarks { get; set; }
}
