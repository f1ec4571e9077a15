/*
 * A sales lead with a required first name, optional contact, company, source and notes text, a
 * profile image, and an optional assigned User.
 */
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Domain.Entities.Crm;

public class Lead : BaseEntity
{
    public string FirstName { get; set; } = null!;
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Company { get; set; }
    public string? Source { get; set; }
    public string? Notes { get; set; }
    public string? ProfileImageUrl { get; set; }
    public long? AssignedToUserId { get; set; }
    public User? AssignedToUser { get; set; }
}
