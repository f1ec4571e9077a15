/*
 * Manages user accounts, passwords, roles and user-role links over generic repositories, using the
 * ASP.NET Core Identity password hasher and error describer directly. Users and roles are matched
 * through upper-invariant normalized columns, which Normalize and the role methods write on every
 * save. ChangePasswordAsync and ResetPasswordAsync both end in SetPasswordAsync, so hash and stamp
 * are always replaced and saved together. Links are soft-deleted through the repository, and role
 * reads skip links whose role is deleted.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Infrastructure.Identity;

/// <summary>
/// Users, roles and user-role links over the repositories. The password reset token is the
/// user's SecurityStamp, renewed on every password change, so a token works once.
/// </summary>
public class IdentityService(IRepository<User> users, IRepository<Role> roles, IRepository<UserRole> userRoles) : IIdentityService
{
    private readonly PasswordHasher<User> _hasher = new();
    private readonly IdentityErrorDescriber _errors = new();

    public async Task<IdentityResult> CreateUserAsync(User applicationUser, string password)
    {
        if (string.IsNullOrEmpty(applicationUser.UserName)) applicationUser.UserName = applicationUser.Email;
        Normalize(applicationUser);
        // Uniqueness is checked on the normalized name among the rows the query filters allow, so
        // names that differ only in case collide.
        if (await users.TableNoTracking.AnyAsync(u => u.NormalizedUserName == applicationUser.NormalizedUserName))
            return IdentityResult.Failed(_errors.DuplicateUserName(applicationUser.UserName));
        // An existing stamp is kept; only a null one is filled.
        applicationUser.SecurityStamp ??= Guid.NewGuid().ToString();
        applicationUser.PasswordHash = _hasher.HashPassword(applicationUser, password);
        // AddAndGetId saves immediately, so the generated Id is on applicationUser when this
        // returns.
        await users.AddAndGetId(applicationUser);
        return IdentityResult.Success;
    }

    public async Task<IdentityResult> UpdateUserAsync(User applicationUser)
    {
        // Normalized columns are rebuilt from UserName and Email before saving, so edits to either
        // stay findable by the FindBy methods.
        Normalize(applicationUser);
        await users.Update(applicationUser);
        return IdentityResult.Success;
    }

    /// <summary>
    /// Matching is on the normalized column, so case does not matter; a null tenantId searches
    /// every tenant the query filters allow. Returns null when nothing matches, despite the
    /// non-null signature.
    /// </summary>
    public Task<User> FindByEmailAsync(string email, long? tenantId = null)
        => users.TableNoTracking.Where(u => u.NormalizedEmail == email.ToUpperInvariant())
            .Where(u => tenantId == null || u.TenantId == tenantId).FirstOrDefaultAsync()!;

    public Task<User> FindByIdAsync(long id) => users.TableNoTracking.FirstOrDefaultAsync(u => u.Id == id)!;

    public Task<User> FindByUserNameAsync(string userName, long? tenantId = null)
        => users.TableNoTracking.Where(u => u.NormalizedUserName == userName.ToUpperInvariant())
            .Where(u => tenantId == null || u.TenantId == tenantId).FirstOrDefaultAsync()!;

    /// <summary>
    /// A null user, a missing hash or a null password gives false without hashing;
    /// SuccessRehashNeeded counts as a match because only Failed is rejected.
    /// </summary>
    public Task<bool> CheckPasswordAsync(User user, string password)
        => Task.FromResult(user?.PasswordHash != null && password != null
            && _hasher.VerifyHashedPassword(user, user.PasswordHash, password) != PasswordVerificationResult.Failed);

    public async Task<IdentityResult> ChangePasswordAsync(User user, string currentPassword, string newPassword)
        => await CheckPasswordAsync(user, currentPassword)
            ? await SetPasswordAsync(user, newPassword)
            : IdentityResult.Failed(_errors.PasswordMismatch());

    /// <summary>
    /// A missing stamp is created and saved first, so the returned token is exactly the value
    /// ResetPasswordAsync compares against.
    /// </summary>
    public async Task<string> GeneratePasswordResetTokenAsync(User user)
    {
        if (string.IsNullOrEmpty(user.SecurityStamp))
        {
            user.SecurityStamp = Guid.NewGuid().ToString();
            await users.Update(user);
        }
        return user.SecurityStamp;
    }

    /// <summary>
    /// An empty token is rejected even when the stored stamp is also empty, so a user without a
    /// stamp needs GeneratePasswordResetTokenAsync before a reset can succeed.
    /// </summary>
    public async Task<IdentityResult> ResetPasswordAsync(User user, string token, string password)
        => !string.IsNullOrEmpty(token) && token == user.SecurityStamp
            ? await SetPasswordAsync(user, password)
            : IdentityResult.Failed(_errors.InvalidToken());

    private async Task<IdentityResult> SetPasswordAsync(User user, string password)
    {
        user.PasswordHash = _hasher.HashPassword(user, password);
        user.SecurityStamp = Guid.NewGuid().ToString();
        await users.Update(user);
        return IdentityResult.Success;
    }

    /// <summary>
    /// Throws on a null UserName or Email; CreateUserAsync fills UserName from Email before calling
    /// this.
    /// </summary>
    private static void Normalize(User user)
    {
        user.NormalizedUserName = user.UserName.ToUpperInvariant();
        user.NormalizedEmail = user.Email.ToUpperInvariant();
    }

    public async Task<bool> CreateRoleAsync(string name, long tenantId)
    {
        // A role name must be unused within its tenant; the same name in another tenant is
        // allowed.
        if (await GetRoleAsync(name, tenantId) != null) return false;
        await roles.Add(new Role { Name = name, NormalizedName = name.ToUpperInvariant(), TenantId = tenantId });
        return true;
    }

    public async Task<bool> UpdateRoleAsync(long roleId, string newName)
    {
        var role = await GetRoleAsync(roleId);
        if (role == null) return false;
        role.Name = newName;
        role.NormalizedName = newName.ToUpperInvariant();
        return await roles.Update(role);
    }

    /// <summary>
    /// Only the role row is soft-deleted; its user links stay, and GetUserRolesAsync hides them by
    /// checking Role.IsDeleted.
    /// </summary>
    public async Task<bool> DeleteRoleAsync(Role role)
    {
        await roles.Delete(role);
        return true;
    }

    /// <summary>
    /// An empty roleName lists every role, otherwise Name is matched as a substring; a null
    /// tenantId spans all tenants the query filter allows.
    /// </summary>
    public Task<List<string>> GetRolesAsync(string roleName, long? tenantId = null)
        => roles.TableNoTracking
            .Where(r => (tenantId == null || r.TenantId == tenantId) && (string.IsNullOrEmpty(roleName) || r.Name.Contains(roleName)))
            .Select(r => r.Name).ToListAsync();

    /// <summary>
    /// The role navigation is read inside the query, so links to soft-deleted roles are skipped and
    /// only role names come back.
    /// </summary>
    public Task<List<string>> GetUserRolesAsync(User user)
        => userRoles.TableNoTracking.Where(ur => ur.UserId == user.Id && !ur.Role.IsDeleted)
            .Select(ur => ur.Role.Name).ToListAsync();

    public Task<Role> GetRoleAsync(string roleName, long tenantId)
        => roles.TableNoTracking.FirstOrDefaultAsync(r => r.Name == roleName && r.TenantId == tenantId)!;

    public Task<Role> GetRoleAsync(long roleId) => roles.TableNoTracking.FirstOrDefaultAsync(r => r.Id == roleId)!;

    public async Task<IdentityResult> AddToRoleAsync(User user, long roleId)
    {
        var role = await GetRoleAsync(roleId);
        if (role == null)
            return IdentityResult.Failed(new IdentityError { Code = "RoleNotFound", Description = "Role not found" });
        if (await userRoles.TableNoTracking.AnyAsync(ur => ur.UserId == user.Id && ur.RoleId == roleId))
            return IdentityResult.Failed(_errors.UserAlreadyInRole(role.Name));
        // The link takes the user's tenant, not the caller's; the cast reads the TenantId declared
        // on BaseEntity.
        await userRoles.Add(new UserRole { UserId = user.Id, RoleId = roleId, TenantId = ((BaseEntity)user).TenantId });
        return IdentityResult.Success;
    }

    public async Task<IdentityResult> RemoveFromRoleAsync(User user, long roleId)
    {
        // Every link for the user and role pair is removed together, duplicates included.
        var links = await userRoles.TableNoTracking.Where(ur => ur.UserId == user.Id && ur.RoleId == roleId).ToListAsync();
        if (links.Count == 0)
            return IdentityResult.Failed(_errors.UserNotInRole(roleId.ToString()));
        await userRoles.Delete(links);
        return IdentityResult.Success;
    }

    /// <summary>
    /// Makes the user's links match roleIds: links whose role is not listed are soft-deleted, and
    /// each listed id without a link is added once; e.g. existing {1,2} with roleIds [2,3,3]
    /// deletes 1 and adds 3.
    /// </summary>
    public async Task<IdentityResult> UpdateUserRolesAsync(User user, List<long> roleIds)
    {
        var links = await userRoles.TableNoTracking.Where(ur => ur.UserId == user.Id).ToListAsync();
        await userRoles.Delete(links.Where(ur => !roleIds.Contains(ur.RoleId)));
        foreach (var roleId in roleIds.Distinct().Where(id => links.All(ur => ur.RoleId != id)))
            await AddToRoleAsync(user, roleId);
        return IdentityResult.Success;
    }
}
