/*
 * A role with a name, a normalized name, an optional description, and its UserRole links to users.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Iam.Entities;

public class Role : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string NormalizedName { get; set; } = string.Empty;
    public string? Description { get; set; }
    public ICollection<UserRole> UserRoles { get; set; } = new List<UserRole>();
}
