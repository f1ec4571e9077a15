/*
 * Body of a discount approval: optional remarks capped at 2000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class ApprovePlotFileDiscountRequestDto
{
    [MaxLength(2000)]
    public string? ApprovedRemarks { get; set; }
}
