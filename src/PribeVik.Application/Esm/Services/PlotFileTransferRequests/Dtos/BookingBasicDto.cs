/*
 * Minimal booking reference (id, number, date) nested in transfer request list rows.
 */
namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class BookingBasicDto
{
    public long Id { get; set; }
    public string? BookingNo { get; set; }
    public DateTime BookingDate { get; set; }
}
