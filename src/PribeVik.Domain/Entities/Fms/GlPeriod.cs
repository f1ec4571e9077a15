/*
 * An accounting period with start and end dates and a status; GlJournal.PeriodId refers to it.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Fms;

public class GlPeriod : BaseEntity
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public long GlPeriodStatusId { get; set; }
    public GlPeriodStatus? GlPeriodStatus { get; set; }
}
