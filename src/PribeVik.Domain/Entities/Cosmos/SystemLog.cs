/*
 * Record shape for one log entry: a required level and message, plus optional user, action,
 * source, client address, user agent, and serialized extra properties or exception text.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Cosmos;

/// <summary>
/// One audit trail entry.
/// </summary>
public class SystemLog : BaseEntity
{
    /// <summary>
    /// Nullable, so an entry with no user can be stored; it is kept apart from CreatedByUserId
    /// below.
    /// </summary>
    public long? UserId { get; set; }
    public string Level { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string? Action { get; set; }
    public string? Source { get; set; }
    public string? IpAddress { get; set; }
    public string? UserAgent { get; set; }
    public string? Properties { get; set; }
    public string? Exception { get; set; }
    public long? CreatedByUserId { get; set; }
}
