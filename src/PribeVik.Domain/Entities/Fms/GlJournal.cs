/*
 * A journal header with a number, date, source type and optional source record id, a period, a
 * status, and its lines.
 */
using System.ComponentModel.DataAnnotations.Schema;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Fms;

public class GlJournal : BaseEntity
{
    public string JournalNo { get; set; } = null!;
    public DateTime JournalDate { get; set; }
    public long GlJournalSourceTypeId { get; set; }
    public GlJournalSourceType? GlJournalSourceType { get; set; }
    public long? SourceId { get; set; }
    public long PeriodId { get; set; }
    public GlPeriod? Period { get; set; }
    public long GlJournalStatusId { get; set; }
    public GlJournalStatus? GlJournalStatus { get; set; }
    /// <summary>
    /// The attribute names GlJournalLine.JournalId as the foreign key for this collection, because
    /// the line declares no navigation back to its journal.
    /// </summary>
    [ForeignKey(nameof(GlJournalLine.JournalId))]
    public ICollection<GlJournalLine> Lines { get; set; } = new List<GlJournalLine>();
}
