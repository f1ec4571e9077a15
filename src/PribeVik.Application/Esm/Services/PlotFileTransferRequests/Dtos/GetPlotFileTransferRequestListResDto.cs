/*
 * One row of the paged transfer request list, holding the request's fields plus nested customer,
 * plot file and booking summaries filled by the AutoMapper projection in GetListAsync.
 */
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;

namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class GetPlotFileTransferRequestListResDto
{
    public long Id { get; set; }

    public long PlotFileId { get; set; }

    public long FromCustomerId { get; set; }

    public long ToCustomerId { get; set; }

    public string? FromCustomerIdsAdditional { get; set; }

    public string? ToCustomerIdsAdditional { get; set; }

    /// <summary>
    /// Numeric ApprovalRequestStatus value, which the Status filter in GetListAsync compares
    /// against.
    /// </summary>
    public byte Status { get; set; }

    public string? RequestRemarks { get; set; }

    public long? RequestedBy { get; set; }

    public DateTime? RequestedAt { get; set; }

    /// <summary>
    /// Approval and rejection fields are never both set by this service: ApproveAsync clears the
    /// rejection fields and RejectAsync clears the approval fields.
    /// </summary>
    public long? ApprovedBy { get; set; }

    public DateTime? ApprovedAt { get; set; }

    public string? ApprovedRemarks { get; set; }

    public long? RejectedBy { get; set; }

    public DateTime? RejectedAt { get; set; }

    public string? RejectedRemarks { get; set; }

    public DateTime CreatedDate { get; set; }

    public CustomerSummaryDto? FromCustomer { get; set; }

    public CustomerSummaryDto? ToCustomer { get; set; }

    public PlotFileBasicDto? PlotFile { get; set; }

    public BookingBasicDto? Booking { get; set; }
}
