namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

/// <summary>
/// Response shape for one bank account, filled from the entity by the BankAccount map in
/// PaymentMappingProfile.
/// </summary>
public class GetBankAccountResDto
{
    public long Id { get; set; }

    public string Name { get; set; } = null!;

    public long BankAccountTypeId { get; set; }

    public string BankAccountTypeName { get; set; } = null!;

    public string CurrencyCode { get; set; } = null!;

    public long? GLAccountId { get; set; }

    public bool IsActive { get; set; }

    public DateTime CreatedDate { get; set; }

    public long? CreatedBy { get; set; }

    public DateTime? ModifiedDate { get; set; }

    public long? ModifiedBy { get; set; }
}
