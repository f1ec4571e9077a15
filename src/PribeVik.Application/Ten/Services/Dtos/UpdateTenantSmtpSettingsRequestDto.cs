/*
 * Carries optional SMTP settings for a tenant update; every property is nullable, and the
 * MaxLength attributes cap string lengths when data annotation validation runs.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Ten.Services.Dtos;

/// <summary>
/// Request DTO for updating SMTP settings in tenant configuration
/// </summary>
public class UpdateTenantSmtpSettingsRequestDto
{
    [MaxLength(255)]
    public string? SmtpSenderAddress { get; set; }

    [MaxLength(255)]
    public string? SmtpUserName { get; set; }

    [MaxLength(500)]
    public string? SmtpPassword { get; set; }

    [MaxLength(255)]
    public string? SmtpHost { get; set; }

    /// <summary>
    /// With no range attribute, any integer port passes annotation checks.
    /// </summary>
    public int? SmtpPort { get; set; }

    public bool? SmtpEnableSsl { get; set; }

    public bool? SmtpUseDefaultCredentials { get; set; }

    public bool? SmtpIsBodyHtml { get; set; }
}
