using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Iam.Entities;

/// <summary>
/// A note an administrator wrote about a user; the writer and time are CreatedBy and CreatedDate.
/// </summary>
public class UserComment : BaseEntity
{
    public long UserId { get; set; }
    public string Comment { get; set; } = string.Empty;
}
