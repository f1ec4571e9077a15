/*
 * Input for rejecting a transfer request, carrying optional remarks of up to 2000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class RejectPlotFileTransferRequestDto
{
    [MaxLength(2000)]
    public string? RejectedRemarks { get; set; }
}
