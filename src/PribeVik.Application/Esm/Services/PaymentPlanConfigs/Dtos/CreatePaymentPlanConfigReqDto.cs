/*
 * Carries the input for creating a payment plan config, with DataAnnotations attributes marking
 * required fields and maximum string lengths for request validation. When the caller omits them,
 * FrequencyUnit falls back to "Month" and IsActive to true.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

public class CreatePaymentPlanConfigReqDto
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

    public bool IsActive { get; set; } = true;
}
