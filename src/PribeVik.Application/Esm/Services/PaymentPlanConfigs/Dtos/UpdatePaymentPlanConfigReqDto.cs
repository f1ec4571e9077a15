/*
 * Carries replacement values for an existing payment plan config, with the same validation
 * attributes as the create request. Unlike creation, IsActive has no initializer, so a request
 * that omits it arrives with IsActive false.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

public class UpdatePaymentPlanConfigReqDto
{
    [Required]
    [MaxLength(50)]
    public string Code { get; set; } = null!;

    [Required]
    [MaxLength(200)]
    public string Name { get; set; } = null!;

    [MaxLength(1000)]
    public string? Description { get; set; }

    public bool? SplitDownPayment { get; set; }

    public decimal? DownPaymentPercentage { get; set; }

    [Required]
    public decimal YearsDuration { get; set; }

    [Required]
    public string FrequencyUnit { get; set; } = "Month";

    [Required]
    public int TotalInstallments { get; set; }

    public bool IsActive { get; set; }
}
