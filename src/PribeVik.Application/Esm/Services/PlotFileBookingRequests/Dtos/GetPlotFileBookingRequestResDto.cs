/*
 * Full view of one booking request as GetByIdAsync returns it, including approval and rejection
 * remarks but not the stored booking JSON. BookingId and the Approved fields fill only after
 * ApproveAsync succeeds, and the Rejected fields only after RejectAsync.
 */
namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;

public class GetPlotFileBookingRequestResDto
{
    public long Id { get; set; }
    public long PlotFileId { get; set; }
    public string? BookingNo { get; set; }
    public long? BookingId { get; set; }
    public byte Status { get; set; }
    public long? RequestedBy { get; set; }
    public DateTime? RequestedAt { get; set; }
    public long? ApprovedBy { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public string? ApprovedRemarks { get; set; }
    public long? RejectedBy { get; set; }
    public DateTime? RejectedAt { get; set; }
    public string? RejectedRemarks { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
}
