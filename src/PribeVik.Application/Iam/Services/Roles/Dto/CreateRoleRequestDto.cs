/*
 * Input for RoleService.CreateRole, where a non-null Id renames that role instead of creating one.
 */
namespace PribeVik.Application.Iam.Services.Roles.Dto;

public class CreateRoleRequestDto
{
    public long? Id { get;set; }
    public string RoleName { get; set; }
    public string? Description { get; set; }
    public List<PagePermissionRequestDto> Permissions { get; set; }
}
