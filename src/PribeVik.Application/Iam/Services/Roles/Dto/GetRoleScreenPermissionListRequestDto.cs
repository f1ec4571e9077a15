/*
 * Request for a paged, sorted list of role screen permissions, filterable by Id, role, screen,
 * keyword and active state.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Iam.Services.Roles.Dto
{
    public class GetRoleScreenPermissionListRequestDto : PageSortDto
    {
        public long? Id { get; set; }
        public long? RoleId { get; set; }
        public long? ScreenId { get; set; }
        public string Keyword { get; set; }
        public bool? IsActive { get; set; }
    }
}
