/*
 * Single GL account detail from GetByIdAsync. AutoMapper fills most fields, and GlAccountTypeName
 * is set afterwards from the loaded type, or null if there is none.
 */
namespace PribeVik.Application.Fms.Services.GlAccounts.Dtos;

public class GetGlAccountResDto
{
    public long Id { get; set; }
    public string? AccountCode { get; set; }
    public string? AccountName { get; set; }
    public long GlAccountTypeId { get; set; }
    public string? GlAccountTypeName { get; set; }
    public long? ParentAccountId { get; set; }
    public bool IsControlAccount { get; set; }
    public bool IsActive { get; set; }
}
