/*
 * Optional rejection remarks, up to 2000 characters, which RejectAsync stores on the request.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;

public class RejectPlotFileBookingRequestDto
{
    [MaxLength(2000)]
    public string? RejectedRemarks { get; set; }
}
