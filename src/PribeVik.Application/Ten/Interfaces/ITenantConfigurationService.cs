/*
 * Declares per-tenant configuration operations: reading and updating settings, theme and SMTP
 * values, toggling modules, screens and the tenant itself, and seeding modules and screens. Nearly
 * every member is keyed by a long tenant id and wraps its result in Response.
 */
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Ten.Interfaces;

public interface ITenantConfigurationService
{
    Task<Response<GetTenantConfigurationResponseDto>> GetTenantConfigurationAsync(long tenantId);
    Task<Response<GetTenantConfigurationResponseDto>> UpdateTenantConfigurationAsync(long tenantId, UpdateTenantConfigurationRequestDto request);
    /// <summary>
    /// Keyed by a domain string instead of a tenant id.
    /// </summary>
    Task<Response<GetTenantStartupInfoResponseDto>> GetTenantStartupInfoByDomainAsync(string domain);
    Task<Response<bool>> EnableDisableModuleAsync(long tenantId, EnableDisableModuleRequestDto request);
    Task<Response<List<ModuleInfoDto>>> GetTenantModulesAsync(long tenantId);
    Task<Response<bool>> EnableDisableScreenAsync(long tenantId, EnableDisableScreenRequestDto request);
    Task<Response<List<ScreenInfoDto>>> GetTenantScreensAsync(long tenantId);
    Task<Response<bool>> EnableTenantAsync(long tenantId);
    Task<Response<bool>> DisableTenantAsync(long tenantId);
    /// <summary>
    /// Returns a bare Task, so callers get no Response to inspect.
    /// </summary>
    Task SeedModulesAndScreens(long tenantId);
    /// <summary>
    /// Unlike most members, tenantId here is nullable and may be omitted.
    /// </summary>
    Task<Response<GetThemeConfigurationResponseDto>> GetThemeConfigurationAsync(long? tenantId = null);
    Task<Response<UpdateThemeConfigurationResponseDto>> UpdateThemeConfigurationAsync(long? tenantId, UpdateThemeConfigurationRequestDto request);
    /// <summary>
    /// Returns the same configuration DTO as UpdateTenantConfigurationAsync.
    /// </summary>
    Task<Response<GetTenantConfigurationResponseDto>> UpdateTenantSmtpSettingsAsync(long tenantId, UpdateTenantSmtpSettingsRequestDto request);
}
