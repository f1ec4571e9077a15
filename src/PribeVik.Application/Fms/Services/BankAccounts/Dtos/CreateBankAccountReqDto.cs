/*
 * Input that BankAccountService.CreateAsync maps into a new bank account entity.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

public class CreateBankAccountReqDto
{
    [Required]
    [MaxLength(200)]
    public string Name { get; set; }

    public long BankAccountTypeId { get; set; }

    public long? GLAccountId { get; set; }

    /// <summary>
    /// Defaults to PKR when omitted; IsActive likewise defaults to true.
    /// </summary>
    [Required]
    [MaxLength(3)]
    public string CurrencyCode { get; set; } = "PKR";

    public bool IsActive { get; set; } = true;
}
