using System.Security.Claims;
using Microsoft.AspNetCore.Http;

namespace PribeVik.Application.Iam.Interfaces;

public interface ICurrentUserService
{
    /// <summary>
    /// This is a plain long, so null cannot mark an unauthenticated caller. Check IsAuthenticated
    /// before relying on it.
    /// </summary>
    long UserId { get; }
    
    /// <summary>
    /// Gets the TenantId from the JWT token (user's assigned tenant)
    /// </summary>
    long TenantId { get; }
    
    bool IsAuthenticated { get; }
    string RoleName { get; }
    
    /// <summary>
    /// Sets mock user information for testing purposes.
    /// </summary>
    void SetMockUser(long userId, long tenantId);
    
    /// <summary>
    /// Clears mock user information.
    /// </summary>
    void ClearMockUser();
}
