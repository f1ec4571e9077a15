/*
 * Body of a discount rejection: optional remarks capped at 2000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class RejectPlotFileDiscountRequestDto
{
    [MaxLength(2000)]
    public string? RejectedRemarks { get; set; }
}
