/*
 * Groups who rejected a discount request, when, and with which remarks.
 */
namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class RejectionDetailsDto
{
    public long? RejectedBy { get; set; }
    public DateTime? RejectedAt { get; set; }
    public string? RejectedRemarks { get; set; }
}
