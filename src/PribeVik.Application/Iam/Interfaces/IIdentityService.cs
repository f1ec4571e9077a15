/*
 * Declares user and role operations over the domain User and Role entities; most user writes
 * return IdentityResult, and most role writes return a bool. Lookups by email, user name or role
 * name accept an optional tenant id, while lookups by numeric id do not. Resetting a password
 * takes two calls in order: GeneratePasswordResetTokenAsync issues the token that
 * ResetPasswordAsync must later receive together with the new password.
 */
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Application.Iam.Interfaces;

public interface IIdentityService
{
    #region User

    /// <summary>
    /// Takes the plain password separately from the User, so the caller never sets the stored
    /// password on the entity.
    /// </summary>
    Task<IdentityResult> CreateUserAsync(User applicationUser, string password);
    Task<IdentityResult> UpdateUserAsync(User applicationUser);
    Task<User> FindByEmailAsync(string email, long? tenantId = null);
    Task<User> FindByIdAsync(long id);
    Task<User> FindByUserNameAsync(string userName, long? tenantId = null);
    Task<bool> CheckPasswordAsync(User user, string password);
    /// <summary>
    /// Needs the current password, unlike ResetPasswordAsync, which relies on a reset token
    /// instead.
    /// </summary>
    Task<IdentityResult> ChangePasswordAsync(User user, string currentPassword, string newPassword);
    Task<string> GeneratePasswordResetTokenAsync(User user);
    Task<IdentityResult> ResetPasswordAsync(User user, string token, string password);
    
    #endregion
    
    #region Roles

    /// <summary>
    /// Creation takes a tenant id, while update and delete address an existing role by id or by
    /// entity.
    /// </summary>
    Task<bool> CreateRoleAsync(string name, long tenantId);
    Task<bool> UpdateRoleAsync(long roleId, string newName);
    Task<bool> DeleteRoleAsync(Role role);
    Task<List<string>> GetRolesAsync(string roleName, long? tenantId = null);
    Task<List<string>> GetUserRolesAsync(User user);
    /// <summary>
    /// Two overloads: one resolves a role by name within a given tenant, the other by id alone.
    /// </summary>
    Task<Role> GetRoleAsync(string roleName, long tenantId);
    Task<Role> GetRoleAsync(long roleId);

    // User-role helpers
    Task<IdentityResult> AddToRoleAsync(User user, long roleId);
    Task<IdentityResult> RemoveFromRoleAsync(User user, long roleId);
    Task<IdentityResult> UpdateUserRolesAsync(User user, List<long> roleIds);

    #endregion
}
