/*
 * One row of the journal list page, with source type and status given by name rather than by key.
 */
namespace PribeVik.Application.Fms.Services.GlJournals.Dtos
{
    public class GetGlJournalListResDto
    {
        public long Id { get; set; }
        public string JournalNo { get; set; }
        public DateTime JournalDate { get; set; }
        public string? GlJournalSourceTypeName { get; set; }
        public string? GlJournalStatusName { get; set; }
        public bool IsActive { get; set; }
    }
}
