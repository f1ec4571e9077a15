/*
 * Holds the only fields an update changes; the plot file and user stay as created.
 */
namespace PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos
{
    public class UpdatePlotFileUserAllocationReqDto
    {
        public bool IsActive { get; set; }
        public long? BookingId { get; set; }
    }
}
