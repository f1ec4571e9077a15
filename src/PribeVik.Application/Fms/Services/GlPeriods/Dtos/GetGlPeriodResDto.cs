/*
 * Single GlPeriod returned by GetByIdAsync; the mapper fills most fields, and the service then
 * copies GlPeriodStatusName from the loaded status.
 */
namespace PribeVik.Application.Fms.Services.GlPeriods.Dtos
{
    public class GetGlPeriodResDto
    {
        public long Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public long GlPeriodStatusId { get; set; }
        public string? GlPeriodStatusName { get; set; }
        public bool IsActive { get; set; }
    }
}
