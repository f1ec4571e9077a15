/*
 * Carries the data for creating a tenant. Name, TenantCode and DataIsolationMode are required,
 * every string has a length cap, and the four optional strings start empty rather than null.
 */
using System.ComponentModel.DataAnnotations;
namespace PribeVik.Application.Ten.Services.Dtos;

public class CreateTenantReqDto
{
    [Required]
    [MaxLength(200)]
    public string Name { get; set; }

    [Required]
    [MaxLength(30)]
    public string TenantCode { get; set; }

    [Required]
    [MaxLength(20)]
    public string DataIsolationMode { get; set; }

    [MaxLength(80)]
    public string TimeZone { get; set; } = string.Empty;

    [MaxLength(255)]
    public string PrimaryDomain { get; set; } = string.Empty;

    [MaxLength(10)]
    public string Locale { get; set; } = string.Empty;

    [MaxLength(50)]
    public string Region { get; set; } = string.Empty;
}
