/*
 * Defines one role-screen permission with its flags, active state and audit fields.
 */
namespace PribeVik.Application.Iam.Services.Roles.Dto
{
    public class GetRoleScreenPermissionResponseDto
    {
        public long Id { get; set; }
        public long RoleId { get; set; }
        /// <summary>
        /// RoleName, ScreenName and ScreenCode have no initializer and stay null unless they are
        /// filled in.
        /// </summary>
        public string RoleName { get; set; }
        public long ScreenId { get; set; }
        public string ScreenName { get; set; }
        public string ScreenCode { get; set; }
        public bool CanView { get; set; }
        public bool CanCreate { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
        public bool CanExport { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// The audit ids and ModifiedDate are nullable, so a record that has never been edited
        /// leaves them null.
        /// </summary>
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }
}
