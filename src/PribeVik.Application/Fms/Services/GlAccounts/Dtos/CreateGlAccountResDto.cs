/*
 * Id and AccountCode of a newly created GL account, returned by CreateAsync.
 */
namespace PribeVik.Application.Fms.Services.GlAccounts.Dtos;

public class CreateGlAccountResDto
{
    public long Id { get; set; }

    public string? AccountCode { get; set; }
}
