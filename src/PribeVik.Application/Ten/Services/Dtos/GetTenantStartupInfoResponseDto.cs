/*
 * Defines the start-up bundle for one tenant, combining tenant identity, branding, notification
 * switches, module and screen lists, maintenance state and optional app and layout settings in a
 * single answer.
 */
namespace PribeVik.Application.Ten.Services.Dtos;

/// <summary>
/// What the sign-in page needs of a tenant: branding, notification switches, its visible modules
/// and screens, maintenance state and theme.
/// </summary>
public class GetTenantStartupInfoResponseDto
{
    public long TenantId { get; set; }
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

    /// <summary>
    /// Modules and Screens start as empty lists, so a tenant without either reads as empty rather
    /// than null unless null is assigned.
    /// </summary>
    public List<ModuleInfoDto> Modules { get; set; } = new();
    public List<ScreenInfoDto> Screens { get; set; } = new();

    public bool MaintenanceModeEnabled { get; set; }
    public string? MaintenanceMessage { get; set; }

    /// <summary>
    /// App and Layout are nullable and may be left unset.
    /// </summary>
    public AppConfigDto? App { get; set; }
    public LayoutConfigDto? Layout { get; set; }
}
