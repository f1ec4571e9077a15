/*
 * Input for CreateAsync, naming the plot file, the current owner, the new primary owner, extra
 * owners and optional remarks.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class CreatePlotFileTransferRequestReqDto
{
    [Required]
    public long PlotFileId { get; set; }

    [Required]
    public long FromCustomerId { get; set; }

    [Required]
    public long ToCustomerId { get; set; }

    [MaxLength(500)]
    public string? FromCustomerIdsAdditional { get; set; }

    /// <summary>
    /// Comma-separated customer ids; ApproveAsync adds every entry that parses as an integer to the
    /// new owners after ToCustomerId, skipping duplicates and unparsable entries.
    /// </summary>
    [MaxLength(500)]
    public string? ToCustomerIdsAdditional { get; set; }

    [MaxLength(2000)]
    public string? RequestRemarks { get; set; }

    public long? CustomerNextOfKinId { get; set; }
}
