/*
 * Join row between one User and one Role, with both navigations required.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Iam.Entities;

public class UserRole : BaseEntity
{
    public long UserId { get; set; }
    public long RoleId { get; set; }
    public User User { get; set; } = null!;
    public Role Role { get; set; } = null!;
}
