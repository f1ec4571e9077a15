/*
 * Replacement values that UpdateAsync maps onto an existing bank account. Name and CurrencyCode
 * are required members, and IsActive has no default, so it is false unless sent.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

public class UpdateBankAccountReqDto
{
    [Required]
    [MaxLength(200)]
    public required string Name { get; set; }

    public long BankAccountTypeId { get; set; }

    public long? GLAccountId { get; set; }

    [Required]
    [MaxLength(3)]
    public required string CurrencyCode { get; set; }

    public bool IsActive { get; set; }
}
