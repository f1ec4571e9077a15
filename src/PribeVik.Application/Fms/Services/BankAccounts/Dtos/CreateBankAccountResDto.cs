/*
 * Id and Name of a newly created bank account, returned by CreateAsync.
 */
namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

public class CreateBankAccountResDto
{
    public long Id { get; set; }

    public string? Name { get; set; }
}
