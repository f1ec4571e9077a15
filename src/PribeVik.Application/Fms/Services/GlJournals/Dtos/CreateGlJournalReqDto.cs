/*
 * Carries the fields a caller sends to create a journal header and its optional lines; the service
 * maps it onto a new journal.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.GlJournals.Dtos
{
    public class CreateGlJournalReqDto
    {
        [Required, MaxLength(50)] public string JournalNo { get; set; }
        public DateTime JournalDate { get; set; }
        public long GlJournalSourceTypeId { get; set; }
        public long? SourceId { get; set; }
        public long PeriodId { get; set; }
        public long GlJournalStatusId { get; set; }
        /// <summary>
        /// Defaults to true when the caller omits it.
        /// </summary>
        public bool IsActive { get; set; } = true;
        public List<GlJournalLineDto>? Lines { get; set; }
    }
}
