/*
 * One row of a GetListAsync page, built by the query projection; GlPeriodStatusName is null when
 * no status is linked.
 */
namespace PribeVik.Application.Fms.Services.GlPeriods.Dtos
{
    public class GetGlPeriodListResDto
    {
        public long Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string? GlPeriodStatusName { get; set; }
        public bool IsActive { get; set; }
    }
}
