/*
 * Defines a role entry for pick lists, with Code and Name defaulting to empty strings.
 */
namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class RoleLookupDto
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
}
