/*
 * Replacement values UpdateAsync maps onto an existing GL account. Unlike the create input,
 * IsActive has no default, so it is false unless the caller sends it.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.GlAccounts.Dtos;

public class UpdateGlAccountReqDto
{
    [Required]
    [MaxLength(50)]
    public string AccountCode { get; set; }

    [Required]
    [MaxLength(200)]
    public string AccountName { get; set; }

    public long GlAccountTypeId { get; set; }

    public long? ParentAccountId { get; set; }

    public bool IsControlAccount { get; set; }

    public bool IsActive { get; set; }
}
