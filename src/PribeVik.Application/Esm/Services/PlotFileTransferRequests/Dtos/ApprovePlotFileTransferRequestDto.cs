/*
 * Input for approving a transfer request, carrying optional approver remarks of up to 2000
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class ApprovePlotFileTransferRequestDto
{
    [MaxLength(2000)]
    public string? ApprovedRemarks { get; set; }
}
