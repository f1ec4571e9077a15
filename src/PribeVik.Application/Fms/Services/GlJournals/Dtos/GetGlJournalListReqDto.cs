/*
 * Holds paging, sort and optional filters for the journal list; the service skips each filter left
 * null.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Fms.Services.GlJournals.Dtos
{
    public class GetGlJournalListReqDto : PageSortDto
    {
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public long? PeriodId { get; set; }
        public DateTime? JournalDateFrom { get; set; }
        public DateTime? JournalDateTo { get; set; }
    }
}
