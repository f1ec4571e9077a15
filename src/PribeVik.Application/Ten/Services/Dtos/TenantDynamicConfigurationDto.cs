/*
 * Holds request and result shapes for tenant settings: an encrypted code result, a partial
 * configuration update, per-module and per-screen enable/disable requests, and app and menu
 * settings. Every property of the configuration update is nullable, so a caller can send any
 * subset of the branding, notification, SMTP, security, limit and maintenance fields. String
 * lengths are capped with MaxLength, which the DataAnnotations validator checks only on non-null
 * values, so an omitted field always passes.
 */
using System.ComponentModel.DataAnnotations;
namespace PribeVik.Application.Ten.Services.Dtos;

public class GetTenantCodeResDto
{
    /// <summary>
    /// The code travels only in encrypted form; nothing in this type decrypts it.
    /// </summary>
    public string EncryptedCode { get; set; }
}
    
public class UpdateTenantConfigurationRequestDto
{
    [MaxLength(500)]
    public string? LogoUrl { get; set; }
    
    [MaxLength(100)]
    public string? ThemeName { get; set; }
    
    [MaxLength(7)]
    public string? PrimaryColor { get; set; }
    
    [MaxLength(7)]
    public string? SecondaryColor { get; set; }
    
    [MaxLength(7)]
    public string? AccentColor { get; set; }
    
    [MaxLength(7)]
    public string? BackgroundColor { get; set; }
    
    [MaxLength(7)]
    public string? TextColor { get; set; }
    
    // Notification Settings
    public bool? EmailNotificationsEnabled { get; set; }
    public bool? SmsNotificationsEnabled { get; set; }
    public bool? PushNotificationsEnabled { get; set; }
    public bool? InAppNotificationsEnabled { get; set; }
    
    // SMTP Settings
    [MaxLength(255)]
    public string? SmtpSenderAddress { get; set; }
    
    [MaxLength(255)]
    public string? SmtpUserName { get; set; }
    
    [MaxLength(500)]
    public string? SmtpPassword { get; set; }
    
    [MaxLength(255)]
    public string? SmtpHost { get; set; }
    
    /// <summary>
    /// SmtpPort has no range attribute, and neither do SessionTimeoutMinutes, PasswordMinLength,
    /// PasswordExpiryDays, MaxFileUploadSizeMB or ApiRateLimitPerMinute. Zero or negative numbers
    /// therefore pass validation here.
    /// </summary>
    public int? SmtpPort { get; set; }
    
    public bool? SmtpEnableSsl { get; set; }
    public bool? SmtpUseDefaultCredentials { get; set; }
    public bool? SmtpIsBodyHtml { get; set; }
    
    // Workflow Settings
    [MaxLength(5000)]
    public string? WorkflowRules { get; set; }
    
    // Security Settings
    public bool? TwoFactorAuthenticationEnabled { get; set; }
    
    public int? SessionTimeoutMinutes { get; set; }
    
    public int? PasswordMinLength { get; set; }
    
    public bool? PasswordRequireUppercase { get; set; }
    public bool? PasswordRequireLowercase { get; set; }
    public bool? PasswordRequireNumbers { get; set; }
    public bool? PasswordRequireSpecialChars { get; set; }
    
    public int? PasswordExpiryDays { get; set; }
    
    // Resource Limits
    public long? MaxFileUploadSizeMB { get; set; }
    
    [MaxLength(200)]
    public string? AllowedFileExtensions { get; set; }
    
    public int? ApiRateLimitPerMinute { get; set; }
    public bool? ApiRateLimitingEnabled { get; set; }
    
    // Custom Settings
    [MaxLength(5000)]
    public string? CustomSettings { get; set; }
    
    // Maintenance Mode
    public bool? MaintenanceModeEnabled { get; set; }
    
    [MaxLength(1000)]
    public string? MaintenanceMessage { get; set; }
}

/// <summary>
/// Has the same shape as EnableDisableScreenRequestDto below. Only the target id differs: a module
/// here, a screen there.
/// </summary>
public class EnableDisableModuleRequestDto
{
    /// <summary>
    /// ModuleId is a non-nullable long, so [Required] never sees null. A request that leaves it out
    /// binds it as 0. In the same way, IsEnabled binds as false.
    /// </summary>
    [Required]
    public long ModuleId { get; set; }
    
    [Required]
    public bool IsEnabled { get; set; }
    
    public bool? IsVisible { get; set; }
    public int? SequenceNumber { get; set; }
    
    [MaxLength(2000)]
    public string? CustomConfig { get; set; }
}

public class EnableDisableScreenRequestDto
{
    [Required]
    public long ScreenId { get; set; }
    
    [Required]
    public bool IsEnabled { get; set; }
    
    public bool? IsVisible { get; set; }
    public int? SequenceNumber { get; set; }
    
    [MaxLength(2000)]
    public string? CustomConfig { get; set; }
}

/// <summary>
/// AppConfigDto and MenuConfigDto hold only nullable values, so each can describe a setting that is
/// only partly filled in.
/// </summary>
public class AppConfigDto
{
    public string? AppName { get; set; }
    public string? AppTitle { get; set; }
    public string? AppLogoImage { get; set; }
    public string? AppLanguage { get; set; }
}

public class MenuConfigDto
{
    public bool? Hidden { get; set; }
    public bool? Collapsed { get; set; }
}
