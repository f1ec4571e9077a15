/*
 * Filter, paging and sort input for GetListAsync, where any filter left null is not applied.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Fms.Services.GlPeriods.Dtos
{
    public class GetGlPeriodListReqDto : PageSortDto
    {
        public bool? IsActive { get; set; }
        public DateTime? StartFrom { get; set; }
        public DateTime? EndTo { get; set; }
    }
}
