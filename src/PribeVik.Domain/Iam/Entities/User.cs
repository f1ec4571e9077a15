/*
 * Stores normalized copies of the user name and email beside the originals, a password hash and
 * security stamp, lockout state with a failed-attempt count, optional profile text and image, and
 * role links through UserRole.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Iam.Entities;

/// <summary>
/// A sign-in account with the identity columns and profile fields.
/// </summary>
public class User : BaseEntity
{
    public string UserName { get; set; } = string.Empty;
    /// <summary>
    /// The normalized values are separate properties, so any code that changes UserName or Email
    /// must also set these.
    /// </summary>
    public string NormalizedUserName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string NormalizedEmail { get; set; } = string.Empty;
    public bool EmailConfirmed { get; set; }
    public string? PasswordHash { get; set; }
    public string? SecurityStamp { get; set; }
    public string? PhoneNumber { get; set; }
    public bool LockoutEnabled { get; set; }
    public DateTime? LockoutEnd { get; set; }
    public int AccessFailedCount { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Address { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public string? ProfileImage { get; set; }
    public ICollection<UserRole> UserRoles { get; set; } = new List<UserRole>();
}
