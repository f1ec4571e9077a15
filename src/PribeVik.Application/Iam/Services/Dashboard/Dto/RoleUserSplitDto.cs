/*
 * One role with its count of non-deleted user assignments.
 */
namespace PribeVik.Application.Iam.Services.Dashboard.Dto;

public class RoleUserSplitDto
{
    public long RoleId { get; set; }
    public string? RoleName { get; set; }
    public int UserCount { get; set; }
}
