/*
 * Query for RoleService.GetRoles, where Id, Status (matched against IsActive) and Keyword filter
 * only when set.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Iam.Services.Roles.Dto
{
    public class GetRolesRequestDto : PageSortDto
    {
        public long? Id { get; set; }
        public string Keyword { get; set; }
        public bool? Status {get; set;}
    }
}
