/*
 * Carries the input for creating a GlPeriod: IsActive is true when the caller leaves it out, while
 * GlPeriodStatusId then stays zero.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.GlPeriods.Dtos
{
    public class CreateGlPeriodReqDto
    {
        [Required]
        public DateTime StartDate { get; set; }

        [Required]
        public DateTime EndDate { get; set; }

        public long GlPeriodStatusId { get; set; }

        public bool IsActive { get; set; } = true;
    }
}
