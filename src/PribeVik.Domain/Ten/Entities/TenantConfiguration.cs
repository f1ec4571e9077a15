/*
 * Each setting group is a flat set of columns on one row: theme colors as strings, four
 * notification switches, SMTP sender, credentials, host, port and flags, password rules, file and
 * API limits, and free-text workflow rules and custom settings.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Ten.Entities;

/// <summary>
/// A tenant's branding, notification, mail, security, limit and maintenance settings.
/// </summary>
public class TenantConfiguration : BaseEntity
{
    public string? LogoUrl { get; set; }
    public string? ThemeName { get; set; }
    public string? PrimaryColor { get; set; }
    public string? SecondaryColor { get; set; }
    public string? AccentColor { get; set; }
    public string? BackgroundColor { get; set; }
    public string? TextColor { get; set; }

    /// <summary>
    /// Each channel is switched on or off on its own, and all start as false.
    /// </summary>
    public bool EmailNotificationsEnabled { get; set; }
    public bool SmsNotificationsEnabled { get; set; }
    public bool PushNotificationsEnabled { get; set; }
    public bool InAppNotificationsEnabled { get; set; }

    public string? SmtpSenderAddress { get; set; }
    public string? SmtpUserName { get; set; }
    public string? SmtpPassword { get; set; }
    public string? SmtpHost { get; set; }
    /// <summary>
    /// Ints start at 0 and bools at false unless set, so a fresh row has port 0, no minimum
    /// password length and rate limiting off.
    /// </summary>
    public int SmtpPort { get; set; }
    public bool SmtpEnableSsl { get; set; }
    public bool SmtpUseDefaultCredentials { get; set; }
    public bool SmtpIsBodyHtml { get; set; }

    public string? WorkflowRules { get; set; }

    public bool TwoFactorAuthenticationEnabled { get; set; }
    /// <summary>
    /// Minutes and days are plain ints, so the units are carried only by the names.
    /// </summary>
    public int SessionTimeoutMinutes { get; set; }
    public int PasswordMinLength { get; set; }
    public bool PasswordRequireUppercase { get; set; }
    public bool PasswordRequireLowercase { get; set; }
    public bool PasswordRequireNumbers { get; set; }
    public bool PasswordRequireSpecialChars { get; set; }
    public int PasswordExpiryDays { get; set; }

    public long MaxFileUploadSizeMB { get; set; }
    /// <summary>
    /// A single string whose separator this type does not define.
    /// </summary>
    public string? AllowedFileExtensions { get; set; }
    public int ApiRateLimitPerMinute { get; set; }
    public bool ApiRateLimitingEnabled { get; set; }

    /// <summary>
    /// Free text with no schema defined in this type.
    /// </summary>
    public string? CustomSettings { get; set; }
    public bool MaintenanceModeEnabled { get; set; }
    public string? MaintenanceMessage { get; set; }
}
