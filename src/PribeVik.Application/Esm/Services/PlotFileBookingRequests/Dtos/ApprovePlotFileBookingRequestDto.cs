/*
 * Optional approval remarks, up to 2000 characters, which ApproveAsync stores on the request.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;

public class ApprovePlotFileBookingRequestDto
{
    [MaxLength(2000)]
    public string? ApprovedRemarks { get; set; }
}
