/*
 * Result of CreateAsync, echoing the saved request with its server-assigned id and request stamp.
 */
namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class CreatePlotFileTransferRequestResDto
{
    public long Id { get; set; }

    public long PlotFileId { get; set; }

    public long FromCustomerId { get; set; }

    public long ToCustomerId { get; set; }

    public string? FromCustomerIdsAdditional { get; set; }

    public string? ToCustomerIdsAdditional { get; set; }

    /// <summary>
    /// Numeric ApprovalRequestStatus value, which is always Pending here because CreateAsync sets
    /// it before mapping.
    /// </summary>
    public byte Status { get; set; }

    public string? RequestRemarks { get; set; }

    public long? RequestedBy { get; set; }

    public DateTime? RequestedAt { get; set; }
}
