/*
 * Input for UpdateAsync, copied onto the stored entity; IsActive has no default here, so leaving
 * it out sends false.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.GlPeriods.Dtos
{
    public class UpdateGlPeriodReqDto
    {
        [Required]
        public DateTime StartDate { get; set; }

        [Required]
        public DateTime EndDate { get; set; }

        public long GlPeriodStatusId { get; set; }
        public bool IsActive { get; set; }
    }
}
