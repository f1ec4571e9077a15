/*
 * What CreateAsync returns for a new booking request; Status is the request status as a byte,
 * Pending at creation.
 */
namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;

public class CreatePlotFileBookingRequestResDto
{
    public long Id { get; set; }
    public long PlotFileId { get; set; }
    public string? BookingNo { get; set; }
    public byte Status { get; set; }
    public long? RequestedBy { get; set; }
    public DateTime? RequestedAt { get; set; }
}
