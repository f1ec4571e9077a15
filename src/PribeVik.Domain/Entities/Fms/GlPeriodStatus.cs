/*
 * Lookup entity naming a period status, required by every GlPeriod.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Fms;

public class GlPeriodStatus : BaseEntity
{
    public string Name { get; set; } = null!;
}
