/*
 * One row of the bank account list, filled by a query projection in GetListAsync;
 * BankAccountTypeName is null when no type is linked.
 */
namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

public class GetBankAccountListResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public long BankAccountTypeId { get; set; }
    public string? BankAccountTypeName { get; set; }
    public string? CurrencyCode { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
