/*
 * Returned by CreateAsync with the new GlPeriod's Id and its two dates.
 */
namespace PribeVik.Application.Fms.Services.GlPeriods.Dtos
{
    public class CreateGlPeriodResDto
    {
        public long Id { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
