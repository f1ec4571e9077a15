/*
 * Carries one row of the newest-users list for the current tenant.
 */
namespace PribeVik.Application.Iam.Services.Dashboard.Dto;

public class RecentUserDto
{
    public long Id { get; set; }
    public string FullName { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string UserName { get; set; } = null!;
    public string? Status { get; set; }
    public DateTime CreatedAt { get; set; }
    /// <summary>
    /// Left null by the dashboard service's query.
    /// </summary>
    public DateTime? LastLoginAt { get; set; }
}
