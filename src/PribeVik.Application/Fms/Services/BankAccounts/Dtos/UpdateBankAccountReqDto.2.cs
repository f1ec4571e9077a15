using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

public class UpdateBankAccountReqDto
{
    [Required]
    [MaxLength(200)]
    public string Name { get; set; } = null!;

    public long BankAccountTypeId { get; set; }

    /// <summary>
    /// If the request omits the currency, this default applies; at most three characters.
    /// </summary>
    [Required]
    [MaxLength(3)]
    public string CurrencyCode { get; set; } = "PKR";

    public long? GLAccountId { get; set; }

    public bool IsActive { get; set; }
}
