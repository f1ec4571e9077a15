/*
 * Groups who approved a discount request, when, and with which remarks.
 */
namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class ApprovalDetailsDto
{
    public long? ApprovedBy { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public string? ApprovedRemarks { get; set; }
}
