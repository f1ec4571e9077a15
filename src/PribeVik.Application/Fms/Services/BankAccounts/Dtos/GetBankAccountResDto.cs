namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

/// <summary>
/// Full bank account detail, with the linked GL account and the company and branch ids.
/// Response shape for one bank account, filled from the entity by the BankAccount map in
/// PaymentMappingProfile.
/// </summary>
public class GetBankAccountResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public long BankAccountTypeId { get; set; }
    public string? BankAccountTypeName { get; set; }
    public long? GLAccountId { get; set; }
    public string? CurrencyCode { get; set; }
    public long CompanyId { get; set; }
    public long BranchId { get; set; }
    public bool IsActive { get; set; }

    public DateTime CreatedDate { get; set; }

    public long? CreatedBy { get; set; }

    public DateTime? ModifiedDate { get; set; }

    public long? ModifiedBy { get; set; }
}
