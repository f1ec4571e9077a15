/*
 * Holds the tenant's user and role totals assembled by the dashboard service.
 */
namespace PribeVik.Application.Iam.Services.Dashboard.Dto;

public class DashboardCountsDto
{
    public int TotalUsers { get; set; }
    public int ActiveUsers { get; set; }
    public int InactiveUsers { get; set; }
    public int InvitedUsers { get; set; }
    public int LockedUsers { get; set; }
    public int TotalRoles { get; set; }
    /// <summary>
    /// UTC time at which the counts were assembled.
    /// </summary>
    public DateTime LastUpdated { get; set; }
}
