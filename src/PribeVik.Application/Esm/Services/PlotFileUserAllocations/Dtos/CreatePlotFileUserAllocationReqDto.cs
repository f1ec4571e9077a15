/*
 * Input for creating an allocation that links a plot file to a user, active by default, with an
 * optional booking.
 */
namespace PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos
{
    public class CreatePlotFileUserAllocationReqDto
    {
        public long PlotFileId { get; set; }
        public long UserId { get; set; }
        public bool IsActive { get; set; } = true;
        public long? BookingId { get; set; }
    }
}
