/*
 * One row of the GL account list, projected in GetListAsync; GlAccountTypeName is null when no
 * type is linked.
 */
namespace PribeVik.Application.Fms.Services.GlAccounts.Dtos;

public class GetGlAccountListResDto
{
    public long Id { get; set; }
    public string? AccountCode { get; set; }
    public string? AccountName { get; set; }
    public long GlAccountTypeId { get; set; }
    public string? GlAccountTypeName { get; set; }
    public bool IsActive { get; set; }
}
