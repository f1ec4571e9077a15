/*
 * Filters for listing allocations, added on top of paging and sorting; the service skips any
 * filter whose field is null.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos
{
    public class GetPlotFileUserAllocationListReqDto : PageSortDto
    {
        public long? PlotFileId { get; set; }
        public long? UserId { get; set; }
        public bool? IsActive { get; set; }
    }
}
