using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Application.Iam.Services.Dashboard.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces
{
    /// <summary>
    /// Service interface for Admin Dashboard operations
    /// </summary>
    public interface IDashboardService
    {
        /// <summary>
        /// Get all dashboard counts (Users, Roles, Audit Logs)
        /// </summary>
        Task<Response<DashboardCountsDto>> GetDashboardCountsAsync();
        
        /// <summary>
        /// Get recent users with login information
        /// </summary>
        Task<Response<ResponseListDto<RecentUserDto>>> GetRecentUsersAsync(int count = 10);
        
        /// <summary>
        /// Get recent audit logs
        /// </summary>
        Task<Response<ResponseListDto<GetAuditLogResponseDto>>> GetRecentAuditLogsAsync(int count = 10);
        
        /// <summary>
        /// Get role user split data (Admin, User, Editor, etc. with Available/Total counts)
        /// </summary>
        Task<Response<List<RoleUserSplitDto>>> GetRoleUserSplitAsync();
    }
}
