/*
 * Carries the full replacement for an existing journal; its Lines replace every stored line, and
 * IsActive is false when omitted since it has no initializer.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.GlJournals.Dtos
{
    public class UpdateGlJournalReqDto
    {
        [Required, MaxLength(50)] public string JournalNo { get; set; }
        public DateTime JournalDate { get; set; }
        public long GlJournalSourceTypeId { get; set; }
        public long? SourceId { get; set; }
        public long PeriodId { get; set; }
        public long GlJournalStatusId { get; set; }
        public bool IsActive { get; set; }
        public List<GlJournalLineDto>? Lines { get; set; }
    }
}
