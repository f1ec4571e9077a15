/*
 * Resolves the caller's user id, tenant id and role from the current HTTP request's claims. A
 * per-instance override set by SetMockUser wins over the claims for the ids until ClearMockUser
 * resets it.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using PribeVik.Application.Iam.Interfaces;

namespace PribeVik.Infrastructure.Identity;

/// <summary>
/// Reads the signed-in user from the JWT claims; a mock user set for the scope takes precedence.
/// </summary>
public class CurrentUserService(IHttpContextAccessor httpContextAccessor) : ICurrentUserService
{
    public const string UserIdClaim = "uid";
    public const string TenantIdClaim = "tenantId";
    public const string RoleClaim = "role";

    private long? _mockUserId;
    private long? _mockTenantId;

    private ClaimsPrincipal? Principal => httpContextAccessor.HttpContext?.User;

    /// <summary>
    /// A missing HTTP context, a missing claim or a non-numeric value all give 0, so callers read 0
    /// as no user or no tenant.
    /// </summary>
    private long ClaimValue(string type) => long.TryParse(Principal?.FindFirst(type)?.Value, out var value) ? value : 0;

    public long UserId => _mockUserId ?? ClaimValue(UserIdClaim);
    public long TenantId => _mockTenantId ?? ClaimValue(TenantIdClaim);
    /// <summary>
    /// The override counts as signed in only for a positive id; comparing a null long? with 0 is
    /// false, so without an override the request identity decides.
    /// </summary>
    public bool IsAuthenticated => _mockUserId > 0 || Principal?.Identity?.IsAuthenticated == true;
    /// <summary>
    /// Only the first role claim is read, and the mock override does not affect it.
    /// </summary>
    public string RoleName => Principal?.FindFirst(RoleClaim)?.Value ?? string.Empty;

    public void SetMockUser(long userId, long tenantId)
    {
        _mockUserId = userId;
        _mockTenantId = tenantId;
    }

    public void ClearMockUser()
    {
        _mockUserId = null;
        _mockTenantId = null;
    }
}
