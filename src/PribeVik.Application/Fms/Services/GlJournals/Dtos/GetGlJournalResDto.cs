/*
 * Describes one journal with its related names, a period range string and its lines;
 * GlJournalLineDto is also the line shape used by the create and update requests.
 */
namespace PribeVik.Application.Fms.Services.GlJournals.Dtos
{
    public class GetGlJournalResDto
    {
        public long Id { get; set; }
        public string JournalNo { get; set; }
        public DateTime JournalDate { get; set; }
        public long GlJournalSourceTypeId { get; set; }
        public string? GlJournalSourceTypeName { get; set; }
        public long? SourceId { get; set; }
        public long PeriodId { get; set; }
        public string? PeriodDisplay { get; set; }
        public long GlJournalStatusId { get; set; }
        public string? GlJournalStatusName { get; set; }
        public bool IsActive { get; set; }
        public List<GlJournalLineDto>? Lines { get; set; }
    }

    public class GlJournalLineDto
    {
        /// <summary>
        /// Filled when reading; the service ignores it on create and update, where every line is
        /// written as a new row.
        /// </summary>
        public long? Id { get; set; }
        public long AccountId { get; set; }
        public long? PartyId { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string? Description { get; set; }
    }
}
