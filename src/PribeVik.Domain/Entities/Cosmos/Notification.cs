/*
 * Defines the per-user notification entity on top of BaseEntity. Type is free text, Data and
 * ActionUrl are optional, and ReadDate may be null next to the IsRead flag.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Cosmos;

/// <summary>
/// An in-app notification for one user.
/// </summary>
public class Notification : BaseEntity
{
    public long UserId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string? Data { get; set; }
    public string? ActionUrl { get; set; }
    public bool IsRead { get; set; }
    public DateTime? ReadDate { get; set; }
}
