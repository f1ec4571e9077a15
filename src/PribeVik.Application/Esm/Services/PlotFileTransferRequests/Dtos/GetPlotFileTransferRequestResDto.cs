/*
 * Full detail of one transfer request as returned by GetByIdAsync.
 */
namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class GetPlotFileTransferRequestResDto
{
    public long Id { get; set; }

    public long PlotFileId { get; set; }

    public long FromCustomerId { get; set; }

    public long ToCustomerId { get; set; }

    public string? FromCustomerIdsAdditional { get; set; }

    public string? ToCustomerIdsAdditional { get; set; }

    public byte Status { get; set; }

    public string? RequestRemarks { get; set; }

    public long? RequestedBy { get; set; }

    public DateTime? RequestedAt { get; set; }

    /// <summary>
    /// At most one of the approval or rejection groups is filled, because each decision clears the
    /// other group.
    /// </summary>
    public long? ApprovedBy { get; set; }

    public DateTime? ApprovedAt { get; set; }

    public string? ApprovedRemarks { get; set; }

    public long? RejectedBy { get; set; }

    public DateTime? RejectedAt { get; set; }

    public string? RejectedRemarks { get; set; }

    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// Separate from RequestedBy, which CreateAsync stamps from the current user.
    /// </summary>
    public long? CreatedBy { get; set; }
}
