using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

/// <summary>
/// Service interface for multi-tenant access verification and context switching.
/// </summary>
public interface ITenantSwitchService
{
    /// <summary>
    /// Checks if a user can switch to a target tenant.
    /// </summary>
    /// <param name="userId">The user requesting tenant switch.</param>
    /// <param name="targetTenantId">The target tenant ID.</param>
    /// <returns>True if user has access to target tenant; false otherwise.</returns>
    Task<Response<bool>> CanSwitchTenantAsync(long userId, long targetTenantId);

    /// <summary>
    /// Switches a user's tenant context if they have access.
    /// </summary>
    /// <param name="userId">The user requesting tenant switch.</param>
    /// <param name="targetTenantId">The target tenant ID to switch to.</param>
    /// <returns>New token with updated tenant context.</returns>
    Task<Response<string>> SwitchTenantAsync(long userId, long targetTenantId);

    /// <summary>
    /// Gets a list of all tenants a user has access to.
    /// </summary>
    /// <param name="userId">The user ID.</param>
    /// <returns>List of accessible tenant IDs.</returns>
    Task<Response<List<long>>> GetAccessibleTenantsAsync(long userId);
}
