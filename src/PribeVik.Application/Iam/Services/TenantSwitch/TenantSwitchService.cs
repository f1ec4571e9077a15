/*
 * Decides which tenants a user may move into and issues a token scoped to the chosen tenant.
 * GetAccessibleTenantsAsync is the only source of the allowed list. CanSwitchTenantAsync tests a
 * target against that list, and SwitchTenantAsync runs the test before it reads any account, so
 * all three agree on access. Accounts in different tenants belong together only through an equal
 * NormalizedUserName.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Enums;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Application.Iam.Services.TenantSwitch;

/// <summary>
/// A user reaches every active tenant that holds an account under the same user name; a Super Admin reaches every
/// active tenant. Accounts and roles of other tenants are read past the tenant filter.
/// </summary>
public class TenantSwitchService : ITenantSwitchService
{
    private readonly IRepository<User> _userRepository;
    private readonly IRepository<UserRole> _userRoleRepository;
    private readonly IRepository<Tenant> _tenantRepository;
    private readonly ITokenGenerator _tokenGenerator;
    private readonly ICurrentUserService _currentUser;
    private readonly IAuditService _auditService;
    private readonly ILogger<TenantSwitchService> _logger;

    public TenantSwitchService(IRepository<User> userRepository, IRepository<UserRole> userRoleRepository, IRepository<Tenant> tenantRepository,
        ITokenGenerator tokenGenerator, ICurrentUserService currentUser, IAuditService auditService, ILogger<TenantSwitchService> logger)
    {
        _userRepository = userRepository;
        _userRoleRepository = userRoleRepository;
        _tenantRepository = tenantRepository;
        _tokenGenerator = tokenGenerator;
        _currentUser = currentUser;
        _auditService = auditService;
        _logger = logger;
    }

    /// <summary>
    /// Every non-deleted user in every tenant. Each user lookup in this class goes through this
    /// query.
    /// </summary>
    private IQueryable<User> AllUsers => _userRepository.TableNoTracking.IgnoreQueryFilters().Where(u => !u.IsDeleted);

    public async Task<Response<bool>> CanSwitchTenantAsync(long userId, long targetTenantId)
    {
        _auditService.LogMethodAudit(new { userId, targetTenantId });
        var tenants = await GetAccessibleTenantsAsync(userId);
        // For an unknown user the list is empty, so canSwitch is false and the lookup's failure
        // message is passed on.
        var canSwitch = tenants.Result!.Contains(targetTenantId);
        return new Response<bool>(canSwitch, tenants.IsSuccess, tenants.IsSuccess ? (canSwitch ? "Allowed" : "No access to this tenant") : tenants.Message);
    }

    public async Task<Response<string>> SwitchTenantAsync(long userId, long targetTenantId)
    {
        _auditService.LogMethodAudit(new { userId, targetTenantId });
        _logger.LogInformation("SwitchTenantAsync Method Running");
        var access = await CanSwitchTenantAsync(userId, targetTenantId);
        // Result is false both when access is missing and when the user is unknown, so both cases
        // stop here with the check's message.
        if (!access.Result)
            return new Response<string>(null, false, access.Message);

        // FirstAsync depends on the access check above having already found this user.
        var user = await AllUsers.FirstAsync(u => u.Id == userId);
        // The user's own account in the target tenant, else (a Super Admin without one) the user itself placed there.
        var account = await AllUsers.FirstOrDefaultAsync(u => u.NormalizedUserName == user.NormalizedUserName && u.TenantId == targetTenantId);
        // Example: a user with accounts in tenants 1 and 3 who switches to 3 gets a token for the
        // tenant-3 account, and that account's id becomes the current user.
        if (account != null)
            _currentUser.SetMockUser(account.Id, targetTenantId);
        else
            user.TenantId = targetTenantId;

        // If generation fails, the token is null and the generator's message is returned.
        var token = await _tokenGenerator.GenerateUserToken(account ?? user);
        _logger.LogInformation("SwitchTenantAsync Method Executed");
        return new Response<string>(token.Result?.Token, token.IsSuccess, token.IsSuccess ? "Switched Successfully" : token.Message);
    }

    public async Task<Response<List<long>>> GetAccessibleTenantsAsync(long userId)
    {
        var user = await AllUsers.FirstOrDefaultAsync(u => u.Id == userId);
        if (user == null)
            return new Response<List<long>>(new List<long>(), false, "Not Found");

        var superAdmin = RolesEnum.SuperAdmin.DescriptionAttr();
        // Only roles held by this exact user id count. A Super Admin role held under the same user
        // name in another tenant does not.
        var isSuperAdmin = await _userRoleRepository.TableNoTracking.IgnoreQueryFilters()
            .AnyAsync(ur => ur.UserId == userId && !ur.IsDeleted && !ur.Role.IsDeleted && ur.Role.Name == superAdmin);
        // The list includes the user's own tenant, because the user matches its own name.
        var accountTenantIds = await AllUsers.Where(u => u.NormalizedUserName == user.NormalizedUserName).Select(u => u.TenantId).ToListAsync();
        // Inactive tenants are left out even when an account exists there. Example: with accounts
        // in tenants 1 and 3 and tenants 1 to 3 active, the result is [1, 3]. A Super Admin gets
        // [1, 2, 3], sorted by id.
        var tenantIds = await _tenantRepository.TableNoTracking
            .Where(t => t.IsActive && (isSuperAdmin || accountTenantIds.Contains(t.Id)))
            .OrderBy(t => t.Id)
            .Select(t => t.Id)
            .ToListAsync();
        return new Response<List<long>>(tenantIds, true, "Fectched Successfully");
    }
}
