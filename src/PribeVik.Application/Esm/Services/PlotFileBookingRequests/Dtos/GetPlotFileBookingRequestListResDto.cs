/*
 * One row of the booking request list, without remarks or the stored booking data. BookingId stays
 * null until an approval creates the booking, and only one of the approved or rejected pairs is
 * ever set, since both actions require Pending.
 */
namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;

public class GetPlotFileBookingRequestListResDto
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
    public long? RejectedBy { get; set; }
    public DateTime? RejectedAt { get; set; }
    public DateTime CreatedDate { get; set; }
}
