/*
 * Defines the read model of one tenant's configuration, flattened together with the tenant's
 * identity fields. Branding, notification, SMTP, security, limit, free-form and maintenance
 * settings sit side by side, followed by the record dates.
 */
namespace PribeVik.Application.Ten.Services.Dtos;

/// <summary>
/// A tenant's configuration with the tenant's name, code and state. The SMTP password is not
/// sent back.
/// </summary>
public class GetTenantConfigurationResponseDto
{
    /// <summary>
    /// Id is this configuration record's own key. TenantId points to the tenant whose name and code
    /// follow.
    /// </summary>
    public long Id { get; set; }
    public long TenantId { get; set; }
    /// <summary>
    /// Starts as null with the nullable warning suppressed, so TenantName and TenantCode hold
    /// values only if the code that builds the object sets them.
    /// </summary>
    public string TenantName { get; set; } = null!;
    public string TenantCode { get; set; } = null!;
    public bool IsActive { get; set; }

    public string? LogoUrl { get; set; }
    public string? ThemeName { get; set; }
    public string? PrimaryColor { get; set; }
    public string? SecondaryColor { get; set; }
    public string? AccentColor { get; set; }
    public string? BackgroundColor { get; set; }
    public string? TextColor { get; set; }

    public bool EmailNotificationsEnabled { get; set; }
    public bool SmsNotificationsEnabled { get; set; }
    public bool PushNotificationsEnabled { get; set; }
    public bool InAppNotificationsEnabled { get; set; }

    public string? SmtpSenderAddress { get; set; }
    public string? SmtpUserName { get; set; }
    public string? SmtpHost { get; set; }
    /// <summary>
    /// SmtpPort is a plain int, so a port that was never set reads as 0 rather than null.
    /// </summary>
    public int SmtpPort { get; set; }
    public bool SmtpEnableSsl { get; set; }
    public bool SmtpUseDefaultCredentials { get; set; }
    public bool SmtpIsBodyHtml { get; set; }

    /// <summary>
    /// WorkflowRules is passed on as a raw string, and nothing in this type parses it.
    /// </summary>
    public string? WorkflowRules { get; set; }

    public bool TwoFactorAuthenticationEnabled { get; set; }
    /// <summary>
    /// The numeric security settings are not nullable, so a missing timeout, length or expiry shows
    /// as 0.
    /// </summary>
    public int SessionTimeoutMinutes { get; set; }
    public int PasswordMinLength { get; set; }
    public bool PasswordRequireUppercase { get; set; }
    public bool PasswordRequireLowercase { get; set; }
    public bool PasswordRequireNumbers { get; set; }
    public bool PasswordRequireSpecialChars { get; set; }
    public int PasswordExpiryDays { get; set; }

    /// <summary>
    /// MaxFileUploadSizeMB is a long, while the rate limit is an int.
    /// </summary>
    public long MaxFileUploadSizeMB { get; set; }
    public string? AllowedFileExtensions { get; set; }
    public int ApiRateLimitPerMinute { get; set; }
    public bool ApiRateLimitingEnabled { get; set; }

    /// <summary>
    /// CustomSettings is carried as an unparsed string, like WorkflowRules.
    /// </summary>
    public string? CustomSettings { get; set; }
    public bool MaintenanceModeEnabled { get; set; }
    public string? MaintenanceMessage { get; set; }

    public DateTime CreatedDate { get; set; }
    public DateTime? ModifiedDate { get; set; }
}
