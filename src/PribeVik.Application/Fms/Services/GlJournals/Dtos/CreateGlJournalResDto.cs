/*
 * Returns the new journal's key and number after a create.
 */
namespace PribeVik.Application.Fms.Services.GlJournals.Dtos
{
    public class CreateGlJournalResDto
    {
        public long Id { get; set; }
        public string JournalNo { get; set; }
    }
}
