/*
 * Defines the request that rewrites a role's permission on a screen.
 */
namespace PribeVik.Application.Iam.Services.Roles.Dto
{
    /// <summary>
    /// Replaces every flag of the permission, IsActive included.
    /// </summary>
    public class UpdateRoleScreenPermissionRequestDto
    {
        public long RoleId { get; set; }
        public long ScreenId { get; set; }
        public bool CanView { get; set; }
        public bool CanCreate { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
        public bool CanExport { get; set; }
        /// <summary>
        /// Starts as true, so a request that never sets IsActive leaves the permission active. A
        /// request must send false explicitly to deactivate it.
        /// </summary>
        public bool IsActive { get; set; } = true;
    }
}
