/*
 * Builds dashboard data for the current user's tenant: user and role counts, the newest users,
 * recent audit logs and per-role user counts. Most methods read TenantId from ICurrentUserService.
 * They query a repository's no-tracking table, skip rows flagged IsDeleted, and wrap the result in
 * a successful Response. The audit log method instead hands a fixed request to IAuditLogService
 * and returns that service's response unchanged. The class keeps no state between calls beyond the
 * injected services, so the methods can be called in any order.
 */
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Application.Iam.Services.Dashboard.Dto;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Iam.Services.Dashboard;

public class DashboardService : IDashboardService
{
    private readonly IRepository<User> _userRepository;
    private readonly IRepository<Role> _roleRepository;
    private readonly IAuditLogService _auditLogService;
    private readonly ICurrentUserService _currentUserService;
    private readonly ILogger<DashboardService> _logger;

    public DashboardService(
        IRepository<User> userRepository,
        IRepository<Role> roleRepository,
        IAuditLogService auditLogService,
        ICurrentUserService currentUserService,
        ILogger<DashboardService> logger)
    {
        _userRepository = userRepository;
        _roleRepository = roleRepository;
        _auditLogService = auditLogService;
        _currentUserService = currentUserService;
        _logger = logger;
    }

    public async Task<Response<DashboardCountsDto>> GetDashboardCountsAsync()
    {
        _logger.LogInformation("GetDashboardCountsAsync Method Running");
        var tenantId = _currentUserService.TenantId;

        // The query is only composed here. Each CountAsync below adds its own filter and runs as a
        // separate database query, so the counts come from several round trips and need not
        // reflect a single instant.
        var usersQuery = _userRepository.TableNoTracking
            .Where(u => u.TenantId == tenantId && !u.IsDeleted);

        var totalUsers = await usersQuery.CountAsync();
        var activeUsers = await usersQuery.Where(u => !u.LockoutEnabled && u.EmailConfirmed).CountAsync();
        var invitedUsers = await usersQuery.Where(u => !u.EmailConfirmed).CountAsync();
        // A user counts as locked only when lockout is enabled and LockoutEnd lies after the
        // current UTC time. A null or already passed LockoutEnd is not counted.
        var lockedUsers = await usersQuery.Where(u => u.LockoutEnabled && u.LockoutEnd != null && u.LockoutEnd > DateTime.UtcNow).CountAsync();
        // Counts every lockout-enabled user whatever their lockout end or email state, so every
        // locked user is also counted here. A lockout-enabled user with an unconfirmed email is
        // counted both here and in invitedUsers.
        var inactiveUsers = await usersQuery.Where(u => u.LockoutEnabled).CountAsync();

        var totalRoles = await _roleRepository.TableNoTracking
            .Where(r => r.TenantId == tenantId && !r.IsDeleted)
            .CountAsync();

        var counts = new DashboardCountsDto
        {
            TotalUsers = totalUsers,
            ActiveUsers = activeUsers,
            InactiveUsers = inactiveUsers,
            InvitedUsers = invitedUsers,
            LockedUsers = lockedUsers,
            TotalRoles = totalRoles,
            LastUpdated = DateTime.UtcNow
        };
        _logger.LogInformation("GetDashboardCountsAsync Method Executed");
        return new Response<DashboardCountsDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = counts
        };
    }

    public async Task<Response<ResponseListDto<RecentUserDto>>> GetRecentUsersAsync(int count = 10)
    {
        _logger.LogInformation("GetRecentUsersAsync Method Running");
        var tenantId = _currentUserService.TenantId;

        // Clamps the request to between 1 and 100 rows: a count of 0 or less gives 1, 250 gives
        // 100, and 25 stays 25.
        var take = Math.Max(1, Math.Min(count, 100));
        // Newest users come first by CreatedDate. FullName joins first and last name with a space
        // and trims it, falling back to Email when both are null. Status is picked in order: an
        // unconfirmed email gives Invited before any lockout check, then a future LockoutEnd gives
        // Locked, then any other enabled lockout gives Disabled, else Active. LastLoginAt is left
        // null.
        var users = await _userRepository.TableNoTracking
            .Where(u => u.TenantId == tenantId && !u.IsDeleted)
            .OrderByDescending(u => u.CreatedDate)
            .Take(take)
            .Select(u => new RecentUserDto
            {
                Id = u.Id,
                FullName = (u.FirstName != null || u.LastName != null)
                    ? $"{u.FirstName} {u.LastName}".Trim()
                    : u.Email,
                Email = u.Email,
                UserName = u.UserName,
                CreatedAt = u.CreatedDate,
                LastLoginAt = null,
                Status = !u.EmailConfirmed ? "Invited" :
                         u.LockoutEnabled && u.LockoutEnd != null && u.LockoutEnd > DateTime.UtcNow ? "Locked" :
                         u.LockoutEnabled ? "Disabled" : "Active"
            })
            .ToListAsync();

        _logger.LogInformation("GetRecentUsersAsync Method Executed");
        // Pagination info is built from page 1 and the number of rows actually returned, not from
        // a tenant-wide total.
        return new Response<ResponseListDto<RecentUserDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = new ResponseListDto<RecentUserDto>
            {
                Items = users,
                PaginationInfo = PaginationHelper.CreatePaginationResponse(1, users.Count, users.Count, "")
            }
        };
    }

    public async Task<Response<ResponseListDto<GetAuditLogResponseDto>>> GetRecentAuditLogsAsync(int count = 10)
    {
        _logger.LogInformation("GetRecentAuditLogsAsync Method Running");
        // Requests page 1 sorted on CreatedDate with SortOrder false, using the same 1 to 100
        // clamp as GetRecentUsersAsync. No tenant id is set on this request here.
        var query = new GetAuditLogRequestDto
        {
            PageNumber = 1,
            PageSize = Math.Max(1, Math.Min(count, 100)),
            SortBy = "CreatedDate",
            SortOrder = false
        };

        var result = await _auditLogService.GetAuditLogsAsync(query);
        _logger.LogInformation("GetRecentAuditLogsAsync Method Executed");
        return result;
    }

    public async Task<Response<List<RoleUserSplitDto>>> GetRoleUserSplitAsync()
    {
        _logger.LogInformation("GetRoleUserSplitAsync Method Running");
        var tenantId = _currentUserService.TenantId;

        // Runs as one query that counts, per non-deleted role, only the UserRoles not flagged
        // deleted. A role with no such assignments gets 0, a null role name becomes an empty
        // string, and roles are ordered by that count, largest first.
        var roleSplits = await _roleRepository.TableNoTracking
            .Where(r => r.TenantId == tenantId && !r.IsDeleted)
            .Select(r => new RoleUserSplitDto
            {
                RoleId = r.Id,
                RoleName = r.Name ?? "",
                UserCount = r.UserRoles.Count(ur => !ur.IsDeleted)
            })
            .OrderByDescending(x => x.UserCount)
            .ToListAsync();
        _logger.LogInformation("GetRoleUserSplitAsync Method Executed");
        return new Response<List<RoleUserSplitDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = roleSplits
        };
    }
}
