/*
 * One row of the role list, which RoleService.GetRoles fills by AutoMapper projection from Role
 * entities inside the database query.
 */
namespace PribeVik.Application.Iam.Services.Roles.Dto
{
    public class GetRolesResponseDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int NumberUsers { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; } = String.Empty;
        public List<PagePermissionDto> Permission { get; set; }
    }
}
