/*
 * Reads and edits per-tenant settings for a multi-tenant application: the general
 * TenantConfiguration row (branding, notifications, password and upload rules, rate limits,
 * maintenance, SMTP), the TenantThemeConfiguration row that keeps app and layout settings as JSON
 * text, and the per-tenant Module and Screen rows that make up navigation. Every public method
 * calls SetMockUser on the current user service with the target tenant, then confirms the tenant
 * exists and is not soft-deleted before touching its data. Updates read rows without tracking,
 * apply only the request fields that are non-null, and pass the entity to the repository's Update.
 * SeedModulesAndScreens copies module and screen templates from static dictionaries into a tenant,
 * translating template ids to stored ids so screens and parent screens point at that tenant's own
 * rows.
 */
using System.Text.Json;
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Dictionaries;
using PribeVik.Common.Models.Responses;
using PribeVik.Common.Utilities;
using PribeVik.Domain.Ten.Entities;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Ten.Services;

/// <summary>
/// Results are wrapped in Response&lt;T&gt; with IsSuccess and Message. A missing tenant yields
/// IsSuccess false with "Not Found" rather than an exception. Methods without a try block let
/// repository or query exceptions reach the caller.
/// </summary>
public class TenantConfigurationService : ITenantConfigurationService
{
    /// <summary>
    /// One repository per entity. Each method reads through TableNoTracking, so an entity it
    /// changes is written only by an explicit Add or Update call on the same repository.
    /// </summary>
    private readonly IRepository<TenantConfiguration> _tenantConfigurationRepository;
    private readonly IRepository<TenantThemeConfiguration> _tenantThemeConfigurationRepository;
    private readonly IRepository<Tenant> _tenantRepository;
    private readonly IRepository<Module> _moduleRepository;
    private readonly IRepository<Screen> _screenRepository;
    /// <summary>
    /// Supplies UserId for audit fields and a fallback TenantId, and receives the SetMockUser call
    /// at the start of each method.
    /// </summary>
    private readonly ICurrentUserService _currentUserService;
    private readonly ILogger<TenantConfigurationService> _logger;
    private readonly IMapper _mapper;
    /// <summary>
    /// Used only by GetTenantStartupInfoByDomainAsync to read the tid request header when no domain
    /// is given. Outside a request HttpContext can be null, which the null-conditional read turns
    /// into a missing code.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    public TenantConfigurationService(
        IRepository<TenantConfiguration> tenantConfigurationRepository,
        IRepository<TenantThemeConfiguration> tenantThemeConfigurationRepository,
        IRepository<Tenant> tenantRepository,
        IRepository<Module> moduleRepository,
        IRepository<Screen> screenRepository,
        ICurrentUserService currentUserService, 
        ILogger<TenantConfigurationService> logger,
        IHttpContextAccessor httpContextAccessor,
        IMapper mapper)
    {
        _tenantConfigurationRepository = tenantConfigurationRepository;
        _tenantThemeConfigurationRepository = tenantThemeConfigurationRepository;
        _tenantRepository = tenantRepository;
        _moduleRepository = moduleRepository;
        _screenRepository = screenRepository;
        _currentUserService = currentUserService;
        _logger = logger;
        _mapper = mapper;
        _httpContextAccessor = httpContextAccessor;
    }

    /// <summary>
    /// Returns the tenant's configuration together with three tenant fields. A missing or
    /// soft-deleted tenant gives "Not Found" with no Result. If the tenant has no live
    /// configuration row, a default row with only TenantId set is added and returned, so this read
    /// can create a row.
    /// </summary>
    public async Task<Response<GetTenantConfigurationResponseDto>> GetTenantConfigurationAsync(long tenantId)
    {
        _logger.LogInformation("GetTenantConfigurationAsync Method Running");

        // Called with the current user id and the requested tenant before any query, the same
        // order every method here follows.
        _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);

        // Soft-deleted tenants count as missing, but inactive tenants are still found here.
        var tenant = await _tenantRepository.TableNoTracking
            .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

        if (tenant == null)
        {
            return new Response<GetTenantConfigurationResponseDto>()
            {
                IsSuccess = false,
                Message = "Not Found",
            };
        }

        // Only the first non-deleted row for the tenant is used. No OrderBy is applied, so if
        // several rows exist, which one comes back depends on the store.
        var configuration = await _tenantConfigurationRepository.TableNoTracking
            .FirstOrDefaultAsync(c => c.TenantId == tenantId && !c.IsDeleted);

        if (configuration == null)
        {
            configuration = new TenantConfiguration
            {
                TenantId = tenantId
            };
            // The default row is added so later reads find it. The DTO below is mapped from this
            // in-memory instance.
            await _tenantConfigurationRepository.Add(configuration);
        }

        // AutoMapper fills the DTO from the configuration. The three tenant fields are then set
        // from the Tenant row, so these values replace anything the mapping put there.
        var dto = _mapper.Map<GetTenantConfigurationResponseDto>(configuration);
        dto.TenantName = tenant.Name;
        dto.TenantCode = tenant.TenantCode;
        dto.IsActive = tenant.IsActive;

        return new Response<GetTenantConfigurationResponseDto>()
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = dto
        };
    }

    /// <summary>
    /// Partial update of the tenant configuration: each request field is applied only when it is
    /// non-null, so omitted fields keep their stored values. The row is created first if the tenant
    /// has none. Returns the same DTO shape as GetTenantConfigurationAsync.
    /// </summary>
    public async Task<Response<GetTenantConfigurationResponseDto>> UpdateTenantConfigurationAsync(long tenantId, UpdateTenantConfigurationRequestDto request)
    {
        _logger.LogInformation("UpdateTenantConfigurationAsync Method Running");

        _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);

        var tenant = await _tenantRepository.TableNoTracking
            .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

        if (tenant == null)
        {
            return new Response<GetTenantConfigurationResponseDto>()
            {
                IsSuccess = false,
                Message = "Not Found",
            };
        }

        var configuration = await _tenantConfigurationRepository.TableNoTracking
            .FirstOrDefaultAsync(c => c.TenantId == tenantId && !c.IsDeleted);

        if (configuration == null)
        {
            configuration = new TenantConfiguration
            {
                TenantId = tenantId
            };
            // The row is added before the request fields are applied. A first-time update
            // therefore stores a default row, and the Update below writes the requested values
            // onto it.
            await _tenantConfigurationRepository.Add(configuration);
        }

        // Strings use a null check: null means leave unchanged, and an empty string overwrites.
        // For example, PrimaryColor null keeps the stored colour, while PrimaryColor "" stores an
        // empty string. A stored string cannot be reset to null through this method.
        if (request.LogoUrl != null) configuration.LogoUrl = request.LogoUrl;
        if (request.ThemeName != null) configuration.ThemeName = request.ThemeName;
        if (request.PrimaryColor != null) configuration.PrimaryColor = request.PrimaryColor;
        if (request.SecondaryColor != null) configuration.SecondaryColor = request.SecondaryColor;
        if (request.AccentColor != null) configuration.AccentColor = request.AccentColor;
        if (request.BackgroundColor != null) configuration.BackgroundColor = request.BackgroundColor;
        if (request.TextColor != null) configuration.TextColor = request.TextColor;
        
        // Value-type settings arrive as nullable, so false and 0 can be sent as real values.
        // HasValue separates not sent from sent as false: EmailNotificationsEnabled false turns
        // notifications off, and null leaves them as they are.
        if (request.EmailNotificationsEnabled.HasValue) configuration.EmailNotificationsEnabled = request.EmailNotificationsEnabled.Value;
        if (request.SmsNotificationsEnabled.HasValue) configuration.SmsNotificationsEnabled = request.SmsNotificationsEnabled.Value;
        if (request.PushNotificationsEnabled.HasValue) configuration.PushNotificationsEnabled = request.PushNotificationsEnabled.Value;
        if (request.InAppNotificationsEnabled.HasValue) configuration.InAppNotificationsEnabled = request.InAppNotificationsEnabled.Value;
        
        // WorkflowRules replaces the stored value whole; there is no merge with the earlier
        // content.
        if (request.WorkflowRules != null) configuration.WorkflowRules = request.WorkflowRules;
        
        if (request.TwoFactorAuthenticationEnabled.HasValue) configuration.TwoFactorAuthenticationEnabled = request.TwoFactorAuthenticationEnabled.Value;
        // Numbers are copied as given with no range check here, so a SessionTimeoutMinutes or
        // PasswordMinLength of 0 or a negative value is stored unchanged.
        if (request.SessionTimeoutMinutes.HasValue) configuration.SessionTimeoutMinutes = request.SessionTimeoutMinutes.Value;
        if (request.PasswordMinLength.HasValue) configuration.PasswordMinLength = request.PasswordMinLength.Value;
        if (request.PasswordRequireUppercase.HasValue) configuration.PasswordRequireUppercase = request.PasswordRequireUppercase.Value;
        if (request.PasswordRequireLowercase.HasValue) configuration.PasswordRequireLowercase = request.PasswordRequireLowercase.Value;
        if (request.PasswordRequireNumbers.HasValue) configuration.PasswordRequireNumbers = request.PasswordRequireNumbers.Value;
        if (request.PasswordRequireSpecialChars.HasValue) configuration.PasswordRequireSpecialChars = request.PasswordRequireSpecialChars.Value;
        if (request.PasswordExpiryDays.HasValue) configuration.PasswordExpiryDays = request.PasswordExpiryDays.Value;

        if (request.MaxFileUploadSizeMB.HasValue) configuration.MaxFileUploadSizeMB = request.MaxFileUploadSizeMB.Value;
        // When present, AllowedFileExtensions replaces the whole stored value.
        if (request.AllowedFileExtensions != null) configuration.AllowedFileExtensions = request.AllowedFileExtensions;
        
        if (request.ApiRateLimitPerMinute.HasValue) configuration.ApiRateLimitPerMinute = request.ApiRateLimitPerMinute.Value;
        if (request.ApiRateLimitingEnabled.HasValue) configuration.ApiRateLimitingEnabled = request.ApiRateLimitingEnabled.Value;

        // CustomSettings is replaced whole, not merged.
        if (request.CustomSettings != null) configuration.CustomSettings = request.CustomSettings;
        if (request.MaintenanceModeEnabled.HasValue) configuration.MaintenanceModeEnabled = request.MaintenanceModeEnabled.Value;
        if (request.MaintenanceMessage != null) configuration.MaintenanceMessage = request.MaintenanceMessage;

        // This SMTP block sets the same fields as UpdateTenantSmtpSettingsAsync, so either path
        // can change the tenant's mail settings.
        if (request.SmtpSenderAddress != null) configuration.SmtpSenderAddress = request.SmtpSenderAddress;
        if (request.SmtpUserName != null) configuration.SmtpUserName = request.SmtpUserName;
        // SmtpPassword is stored exactly as sent; null leaves the existing password in place.
        if (request.SmtpPassword != null) configuration.SmtpPassword = request.SmtpPassword;
        if (request.SmtpHost != null) configuration.SmtpHost = request.SmtpHost;
        if (request.SmtpPort.HasValue) configuration.SmtpPort = request.SmtpPort.Value;
        if (request.SmtpEnableSsl.HasValue) configuration.SmtpEnableSsl = request.SmtpEnableSsl.Value;
        if (request.SmtpUseDefaultCredentials.HasValue) configuration.SmtpUseDefaultCredentials = request.SmtpUseDefaultCredentials.Value;
        if (request.SmtpIsBodyHtml.HasValue) configuration.SmtpIsBodyHtml = request.SmtpIsBodyHtml.Value;

        // Writes the untracked entity, including a row just added above.
        await _tenantConfigurationRepository.Update(configuration);

        // The response is mapped from the entity after the update, so it shows the merged result
        // rather than the raw request.
        var dto = _mapper.Map<GetTenantConfigurationResponseDto>(configuration);
        dto.TenantName = tenant.Name;
        dto.TenantCode = tenant.TenantCode;
        dto.IsActive = tenant.IsActive;

        return new Response<GetTenantConfigurationResponseDto>()
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = dto
        };
    }

    /// <summary>
    /// Builds what a client needs at start-up for one tenant: identity, branding, notification
    /// flags, maintenance state, visible modules and screens, and the app and layout theme
    /// settings. The tenant is found by PrimaryDomain. When domain is null or empty, it is found
    /// instead by an encrypted tenant code in the tid header.
    /// </summary>
    public async Task<Response<GetTenantStartupInfoResponseDto>> GetTenantStartupInfoByDomainAsync(string domain)
    {
        _logger.LogInformation("GetTenantStartupInfoByDomainAsync Method Running");

        // This placeholder instance is overwritten on every path that reaches the null check
        // below, so it never reaches the response.
        Tenant? tenant = new Tenant();

        if (string.IsNullOrEmpty(domain))
        {
            // Only the first value of the tid header is used. With no HttpContext or no header the
            // code is null, and the method returns "Domain is required".
            var tenantCode = _httpContextAccessor.HttpContext?.Request.Headers["tid"].FirstOrDefault();
            if (!string.IsNullOrEmpty(tenantCode))
            {
                // The header carries the tenant code encrypted. Cryptography.Decrypt turns it back
                // with a fixed key before it is compared with Tenant.TenantCode.
                var decryptedTenantCode = Cryptography.Decrypt(tenantCode, "<TENANT_CODE_KEY>");
                // This header lookup filters only on TenantCode and soft deletion. Unlike the
                // domain lookup below, it also matches a tenant whose IsActive is false. The first
                // row of the loaded list is taken.
                var tenants = await _tenantRepository.TableNoTracking.Where(t => t.TenantCode == decryptedTenantCode && !t.IsDeleted).ToListAsync();
                tenant = tenants.FirstOrDefault();
            }
            else
            {
                return new Response<GetTenantStartupInfoResponseDto>
                {
                    IsSuccess = false,
                    Message = "Domain is required",
                };
            }

        }
        else
        {

            // The domain lookup needs an exact PrimaryDomain match and an active, non-deleted
            // tenant.
            tenant = await _tenantRepository.TableNoTracking
            .FirstOrDefaultAsync(t => t.PrimaryDomain == domain && !t.IsDeleted && t.IsActive);

        }

        // A null from either lookup ends here. A tenant rejected by the domain lookup's IsActive
        // test is reported as "Not Found".
        if (tenant == null)
        {
            return new Response<GetTenantStartupInfoResponseDto>()
            {
                IsSuccess = false,
                Message = "Not Found",
            };
        }

        // SetMockUser runs only after the tenant is resolved, because its id is needed first. The
        // lookups above run before it.
        _currentUserService.SetMockUser(_currentUserService.UserId, tenant.Id);

        var configuration = await _tenantConfigurationRepository.TableNoTracking
            .FirstOrDefaultAsync(c => c.TenantId == tenant.Id && !c.IsDeleted);

        // A missing configuration is replaced by an unsaved default used only to fill the
        // response. Unlike GetTenantConfigurationAsync, this read never creates a row.
        if (configuration == null)
        {
            configuration = new TenantConfiguration
            {
                TenantId = tenant.Id
            };
        }

        // Only active, visible, non-deleted modules are sent, ordered by SequenceNumber. Modules
        // with equal numbers have no fixed order among themselves.
        var tenantModules = await _moduleRepository.TableNoTracking
            .Where(m => m.TenantId == tenant.Id && m.IsActive && m.IsVisible && !m.IsDeleted)
            .OrderBy(m => m.SequenceNumber)
            .Select(m => new ModuleInfoDto
            {
                Id = m.Id,
                Code = m.Code,
                Name = m.Name,
                Description = m.Description,
                BaseUrl = m.BaseUrl,
                Icon = m.Icon,
                Color = m.Color,
                SequenceNumber = m.SequenceNumber,
                JsonConfig = m.JsonConfig,
                IsActive = m.IsActive,
                IsVisible = m.IsVisible
            })
            .ToListAsync();

        // Screens must be active, visible and not deleted, and their module must be active, so a
        // visible screen under a disabled module is left out. The module's IsVisible flag is not
        // checked, so a screen under an active but hidden module is still returned.
        var tenantScreens = await _screenRepository.TableNoTracking
            .Where(s => s.TenantId == tenant.Id && s.IsActive && s.IsVisible && !s.IsDeleted)
            .Include(s => s.Module)
            .Where(c => c.Module.IsActive)
            .OrderBy(s => s.SequenceNumber)
            .Select(s => new ScreenInfoDto
            {
                Id = s.Id,
                ModuleId = s.ModuleId,
                Code = s.Code,
                Name = s.Name,
                Description = s.Description,
                RouteUrl = s.RouteUrl,
                Icon = s.Icon,
                Color = s.Color,
                SequenceNumber = s.SequenceNumber,
                RequiresAuth = s.RequiresAuth,
                ParentScreenId = s.ParentScreenId,
                JsonConfig = s.JsonConfig,
                IsActive = s.IsActive,
                IsVisible = s.IsVisible
            })
            .ToListAsync();


        // The theme row is optional. Without it, App and Layout keep whatever the DTO initialises
        // them to.
        var themeConfiguration = await _tenantThemeConfigurationRepository.TableNoTracking
            .FirstOrDefaultAsync(t => t.TenantId == tenant.Id && !t.IsDeleted);

        GetTenantStartupInfoResponseDto startupInfo = new GetTenantStartupInfoResponseDto
        {
            TenantId = tenant.Id,
            TenantName = tenant.Name,
            TenantCode = tenant.TenantCode,
            IsActive = tenant.IsActive,

            LogoUrl = configuration.LogoUrl,
            ThemeName = configuration.ThemeName,
            PrimaryColor = configuration.PrimaryColor,
            SecondaryColor = configuration.SecondaryColor,
            AccentColor = configuration.AccentColor,
            BackgroundColor = configuration.BackgroundColor,
            TextColor = configuration.TextColor,

            EmailNotificationsEnabled = configuration.EmailNotificationsEnabled,
            SmsNotificationsEnabled = configuration.SmsNotificationsEnabled,
            PushNotificationsEnabled = configuration.PushNotificationsEnabled,
            InAppNotificationsEnabled = configuration.InAppNotificationsEnabled,

            Modules = tenantModules,
            Screens = tenantScreens,

            MaintenanceModeEnabled = configuration.MaintenanceModeEnabled,
            MaintenanceMessage = configuration.MaintenanceMessage
        };

        // The stored JSON is read with case-insensitive names, so both appName and AppName keys
        // fill AppName. Malformed JSON is logged as a warning and App keeps its default, so one
        // bad theme row does not fail start-up.
        if (themeConfiguration != null && !string.IsNullOrWhiteSpace(themeConfiguration.AppConfig))
        {
            try
            {
                startupInfo.App = JsonSerializer.Deserialize<AppConfigDto>(
                    themeConfiguration.AppConfig,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to deserialize AppConfig in GetTenantStartupInfoByDomainAsync, using defaults");
            }
        }

        // Handled the same way as App: a parse failure is logged and Layout is left at its
        // default.
        if (themeConfiguration != null && !string.IsNullOrWhiteSpace(themeConfiguration.LayoutConfig))
        {
            try
            {
                startupInfo.Layout = JsonSerializer.Deserialize<LayoutConfigDto>(
                    themeConfiguration.LayoutConfig,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to deserialize LayoutConfig in GetTenantStartupInfoByDomainAsync, using defaults");
            }
        }

        // Success is reported even when a theme JSON value failed to parse, because those failures
        // are only logged.
        return new Response<GetTenantStartupInfoResponseDto>()
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = startupInfo
        };
    }

    /// <summary>
    /// Switches a tenant's module on or off and can also change its visibility, order and JSON
    /// config. The module must belong to the given tenant and not be deleted. Any exception inside
    /// is caught and returned as IsSuccess false with the exception message.
    /// </summary>
    public async Task<Response<bool>> EnableDisableModuleAsync(long tenantId, EnableDisableModuleRequestDto request)
    {
        _logger.LogInformation("EnableDisableModuleAsync Method Running");

        try
        {
            _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);

            // Verify tenant exists
            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

            if (tenant == null)
            {
                return new Response<bool>()
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Get module that belongs to tenant
            var module = await _moduleRepository.TableNoTracking
                .FirstOrDefaultAsync(m => m.Id == request.ModuleId && m.TenantId == tenantId && !m.IsDeleted);

            // The lookup matches on both ModuleId and TenantId. An id that belongs to another
            // tenant gives the same "Module not found" result as an id that does not exist.
            if (module == null)
            {
                return new Response<bool>()
                {
                    IsSuccess = false,
                    Message = "Module not found for this tenant",
                    Result = false
                };
            }

            // Update module status and properties
            module.IsActive = request.IsEnabled;
            
            // IsActive above is always overwritten with IsEnabled, a plain bool. The three
            // optional fields below change only when they are sent.
            if (request.IsVisible.HasValue)
            {
                module.IsVisible = request.IsVisible.Value;
            }

            if (request.SequenceNumber.HasValue)
            {
                module.SequenceNumber = request.SequenceNumber.Value;
            }

            if (request.CustomConfig != null)
            {
                // CustomConfig replaces the module's JsonConfig whole.
                module.JsonConfig = request.CustomConfig;
            }

            // Stores the changes to the untracked module read above.
            await _moduleRepository.Update(module);

            return new Response<bool>()
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }
        catch (Exception ex)
        {
            // The returned Message includes ex.Message, so the exception text reaches the caller.
            _logger.LogError(ex, "EnableDisableModuleAsync - Error updating tenant module");
            
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = $"Error updating tenant module: {ex.Message}",
                Result = false
            };
        }
    }

    /// <summary>
    /// Returns modules as ModuleInfoDto ordered by SequenceNumber. The query adds no tenant,
    /// deletion, active or visible filter of its own, so it returns every row TableNoTracking
    /// yields. There is no try block.
    /// </summary>
    public async Task<Response<List<ModuleInfoDto>>> GetTenantModulesAsync(long tenantId)
    {
        _logger.LogInformation("GetTenantModulesAsync Method Running");

        _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);

        var tenantModules = await _moduleRepository.TableNoTracking
            .OrderBy(m => m.SequenceNumber)
            .Select(m => new ModuleInfoDto
            {
                Id = m.Id,
                Code = m.Code,
                Name = m.Name,
                Description = m.Description,
                BaseUrl = m.BaseUrl,
                Icon = m.Icon,
                Color = m.Color,
                SequenceNumber = m.SequenceNumber,
                JsonConfig = m.JsonConfig,
                IsActive = m.IsActive,
                IsVisible = m.IsVisible
            })
            .ToListAsync();

        return new Response<List<ModuleInfoDto>>()
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = tenantModules
        };
    }    

    /// <summary>
    /// Screen counterpart of EnableDisableModuleAsync with the same rules: tenant and screen must
    /// exist for this tenant, IsActive always follows IsEnabled, and optional fields change only
    /// when sent. Without a try block, a query or update failure reaches the caller as an
    /// exception.
    /// </summary>
    public async Task<Response<bool>> EnableDisableScreenAsync(long tenantId, EnableDisableScreenRequestDto request)
    {
        _logger.LogInformation("EnableDisableScreenAsync Method Running");

        _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);

        var tenant = await _tenantRepository.TableNoTracking
            .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

        if (tenant == null)
        {
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Matching on TenantId as well as ScreenId limits the change to screens that belong to
        // tenantId.
        var screen = await _screenRepository.TableNoTracking
            .FirstOrDefaultAsync(s => s.Id == request.ScreenId && s.TenantId == tenantId && !s.IsDeleted);

        if (screen == null)
        {
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = "Screen not found for this tenant",
                Result = false
            };
        }

        // Only the screen's own IsActive is set here; its module's state is separate. The start-up
        // query hides the screen if either one is inactive.
        screen.IsActive = request.IsEnabled;

        if (request.IsVisible.HasValue)
        {
            screen.IsVisible = request.IsVisible.Value;
        }

        if (request.SequenceNumber.HasValue)
        {
            screen.SequenceNumber = request.SequenceNumber.Value;
        }

        if (request.CustomConfig != null)
        {
            screen.JsonConfig = request.CustomConfig;
        }

        await _screenRepository.Update(screen);

        return new Response<bool>()
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Lists every non-deleted screen of the tenant, including inactive and hidden ones, ordered by
    /// SequenceNumber. On an exception it returns IsSuccess false with an empty list rather than
    /// null.
    /// </summary>
    public async Task<Response<List<ScreenInfoDto>>> GetTenantScreensAsync(long tenantId)
    {
        _logger.LogInformation("GetTenantScreensAsync Method Running");

        try
        {
            _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);

            var tenantScreens = await _screenRepository.TableNoTracking
                .Where(s => s.TenantId == tenantId && !s.IsDeleted)
                .OrderBy(s => s.SequenceNumber)
                .Select(s => new ScreenInfoDto
                {
                    Id = s.Id,
                    ModuleId = s.ModuleId,
                    Code = s.Code,
                    Name = s.Name,
                    Description = s.Description,
                    RouteUrl = s.RouteUrl,
                    Icon = s.Icon,
                    Color = s.Color,
                    SequenceNumber = s.SequenceNumber,
                    RequiresAuth = s.RequiresAuth,
                    ParentScreenId = s.ParentScreenId,
                    JsonConfig = s.JsonConfig,
                    IsActive = s.IsActive,
                    IsVisible = s.IsVisible
                })
                .ToListAsync();

            return new Response<List<ScreenInfoDto>>()
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = tenantScreens
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "GetTenantScreensAsync - Error getting tenant screens");
            
            return new Response<List<ScreenInfoDto>>()
            {
                IsSuccess = false,
                Message = $"Error getting tenant screens: {ex.Message}",
                Result = new List<ScreenInfoDto>()
            };
        }
    }

    /// <summary>
    /// Marks a non-deleted tenant active and stamps ModifiedDate in UTC and ModifiedBy with the
    /// current user. Calling it on an already active tenant still writes and refreshes the stamps.
    /// </summary>
    public async Task<Response<bool>> EnableTenantAsync(long tenantId)
    {
        _logger.LogInformation("EnableTenantAsync Method Running");

        try
        {
            _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);
            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

            if (tenant == null)
            {
                return new Response<bool>()
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            tenant.IsActive = true;
            tenant.ModifiedDate = DateTime.UtcNow;
            tenant.ModifiedBy = _currentUserService.UserId;

            // The tenant was read untracked, so this Update is what stores the change.
            await _tenantRepository.Update(tenant);

            return new Response<bool>()
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "EnableTenantAsync - Error enabling tenant");
            
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = $"Error enabling tenant: {ex.Message}",
                Result = false
            };
        }
    }

    /// <summary>
    /// Mirror of EnableTenantAsync that sets IsActive false. Once disabled, the tenant is no longer
    /// found by domain in GetTenantStartupInfoByDomainAsync, but the tid header lookup there does
    /// not check IsActive. SetMockUser runs before the try block, so an exception from it is not
    /// turned into a Response.
    /// </summary>
    public async Task<Response<bool>> DisableTenantAsync(long tenantId)
    {
        _logger.LogInformation("DisableTenantAsync Method Running");

        _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);

        try
        {

            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

            if (tenant == null)
            {
                return new Response<bool>()
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            tenant.IsActive = false;
            tenant.ModifiedDate = DateTime.UtcNow;
            tenant.ModifiedBy = _currentUserService.UserId;

            await _tenantRepository.Update(tenant);

            return new Response<bool>()
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        catch (Exception ex)
        {
            _logger.LogError(ex, "DisableTenantAsync - Error disabling tenant");
            
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = $"Error disabling tenant: {ex.Message}",
                Result = false
            };
        }

    }

    /// <summary>
    /// Copies module and screen templates from ModuleDictionary and ScreenDictionary into one
    /// tenant and skips any that already exist, so it can run again on the same tenant without
    /// duplicating rows. It runs as user 1 through SetMockUser, returns quietly if the tenant is
    /// missing, and has no try block.
    /// </summary>
    public async Task SeedModulesAndScreens(long tenantId)
    {
        _logger.LogInformation($"Seeding Modules and Screens for Tenant ID: {tenantId}");

        // User id 1 is passed here instead of the current user id that the other methods use.
        _currentUserService.SetMockUser(1, tenantId);

        var tenant = await _tenantRepository.TableNoTracking
            .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

        if (tenant == null)
        {
            // A missing tenant is only logged; the caller gets no signal beyond the task
            // completing.
            _logger.LogWarning($"Tenant with ID {tenantId} not found. Skipping module and screen seeding.");
            return;
        }

        // Get tenant seed data to determine which modules to include
        var tenantDictionary = TenantDictionary.GetTenants();
        TenantSeedData? tenantData = null;
        // The tenant's TenantCode selects its seed entry. A tenant not listed in TenantDictionary
        // leaves tenantData null and therefore gets every module.
        if (tenantDictionary.TryGetValue(tenant.TenantCode, out var foundTenant))
        {
            tenantData = foundTenant;
        }

        // Templates become Module entities so the same shape serves for lookup and copy. Their Id
        // is the template id, not a stored id, and is used only as a key in moduleIdMap.
        var allModules = ModuleDictionary.GetModules().Select(m => new Module
        {
            Id = m.Id,
            Code = m.Code,
            Name = m.Name,
            Description = m.Description,
            BaseUrl = m.BaseUrl,
            Icon = m.Icon,
            Color = m.Color,
            SequenceNumber = m.SequenceNumber,
            IsActive = m.IsActive,
            IsVisible = m.IsVisible,
            JsonConfig = m.JsonConfig
        }).ToList();

        // Screen templates keep their template ModuleId and ParentScreenId; both are translated to
        // stored ids further down.
        var allScreensData = ScreenDictionary.GetScreens().Select(s => new Screen
        {
            Id = s.Id,
            ModuleId = s.ModuleId,
            Code = s.Code,
            Name = s.Name,
            Description = s.Description,
            RouteUrl = s.RouteUrl,
            Icon = s.Icon,
            Color = s.Color,
            SequenceNumber = s.SequenceNumber,
            IsActive = s.IsActive,
            IsVisible = s.IsVisible,
            RequiresAuth = s.RequiresAuth,
            JsonConfig = s.JsonConfig,
            ParentScreenId = s.ParentScreenId
        }).ToList();

        // Filter modules based on IncludedModuleids from TenantDictionary
        // If IncludedModuleids is not specified or empty, seed all modules (backward compatibility)
        var modulesToSeed = allModules;
        // IncludedModuleids is compared with each template Id cast to int. For example, with
        // IncludedModuleids [1, 3] and templates 1 to 5, only templates 1 and 3 are considered. A
        // null or empty list keeps all five.
        if (tenantData?.IncludedModuleids != null && tenantData.IncludedModuleids.Any())
        {
            modulesToSeed = allModules.Where(m => tenantData.IncludedModuleids.Contains((int)m.Id)).ToList();
            _logger.LogInformation($"Filtering modules based on IncludedModuleids. Found {modulesToSeed.Count} modules to seed.");
        }

        // Track mapping of original module IDs to database module IDs for parent-child relationships
        var moduleIdMap = new Dictionary<long, long>();

        // Seed Modules - only the ones specified in IncludedModuleids
        foreach (var moduleTemplate in modulesToSeed)
        {
            // Existing modules are matched by Code and TenantId with no IsDeleted filter. A
            // soft-deleted module with the same code therefore counts as existing and is mapped
            // instead of re-created.
            var existingModule = await _moduleRepository.TableNoTracking
                .FirstOrDefaultAsync(m => m.Code == moduleTemplate.Code 
                    && m.TenantId == tenantId);

            if (existingModule != null)
            {
                _logger.LogInformation($"Module '{moduleTemplate.Name}' (Code: {moduleTemplate.Code}) already exists for Tenant ID: {tenantId}. Skipping.");
                // An existing module is still added to the map, so any of its screens that are
                // missing get seeded under the stored module id.
                moduleIdMap[moduleTemplate.Id] = existingModule.Id;
                continue;
            }

            // The new module copies the template fields but not the template Id, leaving the
            // stored id to the repository. TenantId ties it to this tenant.
            var newModule = new Module
            {
                Code = moduleTemplate.Code,
                Name = moduleTemplate.Name,
                Description = moduleTemplate.Description,
                BaseUrl = moduleTemplate.BaseUrl,
                Icon = moduleTemplate.Icon,
                Color = moduleTemplate.Color,
                SequenceNumber = moduleTemplate.SequenceNumber,
                IsActive = moduleTemplate.IsActive,
                IsVisible = moduleTemplate.IsVisible,
                JsonConfig = moduleTemplate.JsonConfig,
                TenantId = tenantId
            };
            // A new module with code "ten" is created only for tenant 1. For any other tenant it
            // is neither added nor mapped, so none of its screens are seeded either.
            if (newModule.Code == "ten")
            {
                if (tenantId == 1)
                {
                    // AddAndGetId returns the saved module, and its Id becomes the target for this
                    // template's screens. For example, template 3 saved as row 57 gives
                    // moduleIdMap[3] = 57.
                    var saved = await _moduleRepository.AddAndGetId(newModule);
                    moduleIdMap[moduleTemplate.Id] = saved.Id;
                    _logger.LogInformation($"Module '{moduleTemplate.Name}' (Code: {moduleTemplate.Code}) seeded successfully with ID: {saved.Id}");
                }
            }
            else
            {
                var saved = await _moduleRepository.AddAndGetId(newModule);
                moduleIdMap[moduleTemplate.Id] = saved.Id;
                _logger.LogInformation($"Module '{moduleTemplate.Name}' (Code: {moduleTemplate.Code}) seeded successfully with ID: {saved.Id}");
            }

        }

        // Get the set of module IDs that were actually added for this tenant
        var addedModuleIds = moduleIdMap.Keys.ToHashSet();

        // Filter screens to only include those for added modules
        var screensToSeed = allScreensData.Where(s => addedModuleIds.Contains(s.ModuleId)).ToList();
        // The map's keys are template module ids and cover both new and already existing modules,
        // so screensToSeed holds the screen templates of every module kept for this tenant. For
        // example, map {1→40, 3→57} keeps screens whose template ModuleId is 1 or 3.
        _logger.LogInformation($"Processing {screensToSeed.Count} screens for {addedModuleIds.Count} added modules.");

        // Seed Screens - only for added modules
        foreach (var screenTemplate in screensToSeed)
        {
            // dbModuleId is the stored id of the screen's module; for example, template ModuleId 3
            // becomes 57 through the map.
            if (!moduleIdMap.TryGetValue(screenTemplate.ModuleId, out var dbModuleId))
            {
                _logger.LogWarning($"Module ID {screenTemplate.ModuleId} not found in module map. Skipping screen '{screenTemplate.Name}'.");
                continue;
            }

            // A screen counts as existing when Code, stored module and tenant all match. As with
            // modules, soft-deleted rows are not excluded.
            var existingScreen = await _screenRepository.TableNoTracking
                .FirstOrDefaultAsync(s => s.Code == screenTemplate.Code 
                    && s.ModuleId == dbModuleId 
                    && s.TenantId == tenantId);

            if (existingScreen != null)
            {
                _logger.LogInformation($"Screen '{screenTemplate.Name}' (Code: {screenTemplate.Code}) already exists for Tenant ID: {tenantId}. Skipping.");
                continue;
            }

            // Resolve parent screen ID if exists
            long? dbParentScreenId = null;
            // Parent ids are template ids too. They are resolved by finding the parent template,
            // mapping its module, and then looking up the parent screen in the database by Code,
            // module and tenant.
            if (screenTemplate.ParentScreenId.HasValue)
            {
                // Find parent screen in template
                var parentScreenTemplate = allScreensData.FirstOrDefault(s => s.Id == screenTemplate.ParentScreenId.Value);
                if (parentScreenTemplate != null)
                {
                    // Find parent module ID
                    var parentModuleId = moduleIdMap.ContainsKey(parentScreenTemplate.ModuleId) ? moduleIdMap[parentScreenTemplate.ModuleId] : 0;
                    // A value of 0 marks a parent whose module is not in the map, such as one
                    // excluded by IncludedModuleids; the screen is then saved without a parent.
                    if (parentModuleId > 0)
                    {
                        // The parent is found only if it is already stored. It must either exist
                        // before this run or come earlier in screensToSeed than its child;
                        // otherwise the child is saved with no parent.
                        var existingParentScreen = await _screenRepository.TableNoTracking
                            .FirstOrDefaultAsync(s => s.Code == parentScreenTemplate.Code 
                                && s.ModuleId == parentModuleId 
                                && s.TenantId == tenantId);
                        
                        if (existingParentScreen != null)
                        {
                            dbParentScreenId = existingParentScreen.Id;
                        }
                    }
                }
            }

            // The new screen copies the template fields, replaces ModuleId and ParentScreenId with
            // stored ids, and leaves Id to the repository.
            var newScreen = new Screen
            {
                Code = screenTemplate.Code,
                Name = screenTemplate.Name,
                Description = screenTemplate.Description,
                RouteUrl = screenTemplate.RouteUrl,
                Icon = screenTemplate.Icon,
                Color = screenTemplate.Color,
                SequenceNumber = screenTemplate.SequenceNumber,
                IsActive = screenTemplate.IsActive,
                IsVisible = screenTemplate.IsVisible,
                RequiresAuth = screenTemplate.RequiresAuth,
                JsonConfig = screenTemplate.JsonConfig,
                ModuleId = dbModuleId,
                TenantId = tenantId,
                ParentScreenId = dbParentScreenId
            };

            // Each screen is added with an awaited call, with the stored module id and either the
            // resolved parent id or null.
            await _screenRepository.Add(newScreen);
            _logger.LogInformation($"Screen '{screenTemplate.Name}' (Code: {screenTemplate.Code}) seeded successfully");
        }

        _logger.LogInformation($"Modules and Screens seeding completed for Tenant ID: {tenantId}");
    }

    /// <summary>
    /// Returns the tenant's theme settings, with App and Layout parsed from their JSON columns. A
    /// null tenantId falls back to the current user's TenantId, and a resolved id of 0 or less
    /// gives "Tenant ID is required". With no theme row the result has a null Id, IsActive true and
    /// no dates, so callers get a DTO for any existing tenant.
    /// </summary>
    public async Task<Response<GetThemeConfigurationResponseDto>> GetThemeConfigurationAsync(long? tenantId = null)
    {
        _logger.LogInformation("GetThemeConfigurationAsync Method Running");

        try
        {
            // tenantId must be provided from middleware or current user
            var resolvedTenantId = tenantId ?? _currentUserService.TenantId;
            // SetMockUser runs before the id check, so it is called even for an id of 0 or less.
            _currentUserService.SetMockUser(_currentUserService.UserId, resolvedTenantId);
            
            if (resolvedTenantId <= 0)
            {
                return new Response<GetThemeConfigurationResponseDto>()
                {
                    IsSuccess = false,
                    Message = "Tenant ID is required",
                    Result = null
                };
            }

            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Id == resolvedTenantId && !t.IsDeleted);

            if (tenant == null)
            {
                return new Response<GetThemeConfigurationResponseDto>()
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            // Find theme configuration
            var existingConfig = await _tenantThemeConfigurationRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.TenantId == resolvedTenantId && !t.IsDeleted);

            var dto = new GetThemeConfigurationResponseDto
            {
                Id = existingConfig?.Id,
                TenantId = resolvedTenantId,
                IsActive = existingConfig?.IsActive ?? true,
                CreatedDate = existingConfig?.CreatedDate,
                ModifiedDate = existingConfig?.ModifiedDate
            };

            // Parsed case-insensitively as in the start-up method. A malformed value is logged and
            // App stays at the DTO default.
            if (existingConfig != null && !string.IsNullOrWhiteSpace(existingConfig.AppConfig))
            {
                try
                {
                    dto.App = JsonSerializer.Deserialize<AppConfigDto>(
                        existingConfig.AppConfig,
                        new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, "Failed to deserialize AppConfig, using defaults");
                }
            }

            if (existingConfig != null && !string.IsNullOrWhiteSpace(existingConfig.LayoutConfig))
            {
                try
                {
                    dto.Layout = JsonSerializer.Deserialize<LayoutConfigDto>(
                        existingConfig.LayoutConfig,
                        new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, "Failed to deserialize LayoutConfig, using defaults");
                }
            }

            return new Response<GetThemeConfigurationResponseDto>()
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = dto
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "GetThemeConfigurationAsync - Error getting theme configuration");
            
            return new Response<GetThemeConfigurationResponseDto>()
            {
                IsSuccess = false,
                Message = $"Error getting theme configuration: {ex.Message}",
                Result = null
            };
        }
    }

    /// <summary>
    /// Merges requested app and layout settings into the tenant's theme row, creating the row if it
    /// is missing. Each JSON column is parsed, patched with the non-null request fields and written
    /// back as JSON, so fields that are not sent keep their stored values. Errors are reported in
    /// both the outer Response and the nested UpdateThemeConfigurationResponseDto, which also
    /// carries an Errors list.
    /// </summary>
    public async Task<Response<UpdateThemeConfigurationResponseDto>> UpdateThemeConfigurationAsync(long? tenantId, UpdateThemeConfigurationRequestDto request)
    {
        _logger.LogInformation("UpdateThemeConfigurationAsync Method Running");

        try
        {
            // tenantId must be provided from middleware or current user
            var resolvedTenantId = tenantId ?? _currentUserService.TenantId;
            _currentUserService.SetMockUser(_currentUserService.UserId, resolvedTenantId);
            
            // The id check follows SetMockUser. A failure fills the outer Response and the nested
            // DTO with the same message.
            if (resolvedTenantId <= 0)
            {
                return new Response<UpdateThemeConfigurationResponseDto>()
                {
                    IsSuccess = false,
                    Message = "Tenant ID is required",
                    Result = new UpdateThemeConfigurationResponseDto
                    {
                        IsSuccess = false,
                        Message = "Tenant ID is required",
                        Errors = new List<string> { "Tenant ID is required" }
                    }
                };
            }

            // Verify tenant exists
            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Id == resolvedTenantId && !t.IsDeleted);

            if (tenant == null)
            {
                return new Response<UpdateThemeConfigurationResponseDto>()
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = new UpdateThemeConfigurationResponseDto
                    {
                        IsSuccess = false,
                        Message = "Not Found",
                        Errors = new List<string> { "Not Found" }
                    }
                };
            }

            // Find or create theme configuration
            var themeConfig = await _tenantThemeConfigurationRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.TenantId == resolvedTenantId && !t.IsDeleted);

            if (themeConfig == null)
            {
                // A new row gets IsActive true and CreatedDate and CreatedBy here. It is added now
                // and updated again at the end with the merged JSON.
                themeConfig = new TenantThemeConfiguration
                {
                    TenantId = resolvedTenantId,
                    IsActive = true,
                    CreatedDate = DateTime.UtcNow,
                    CreatedBy = _currentUserService.UserId
                };
                await _tenantThemeConfigurationRepository.Add(themeConfig);
            }

            // Update app configuration - merge nested structure
            if (request.App != null)
            {
                // Starting from a fresh AppConfigDto means a missing or unreadable stored value is
                // treated as empty.
                var appConfig = new AppConfigDto();

                // Preserve existing app config if available
                if (!string.IsNullOrWhiteSpace(themeConfig.AppConfig))
                {
                    // A parse failure is caught with no log entry, so unreadable stored JSON is
                    // replaced on save by the request fields alone. A stored literal null also
                    // falls back to a fresh object through ??.
                    try
                    {
                        appConfig = JsonSerializer.Deserialize<AppConfigDto>(
                            themeConfig.AppConfig,
                            new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new AppConfigDto();
                    }
                    catch { }
                }

                // Merge app properties
                if (request.App.AppName != null) appConfig.AppName = request.App.AppName;
                // For example, stored {"AppName":"A","AppTitle":"T1"} with request AppTitle "T2"
                // gives AppName "A" and AppTitle "T2", with the other DTO members left as they
                // were.
                if (request.App.AppTitle != null) appConfig.AppTitle = request.App.AppTitle;
                if (request.App.AppLogoImage != null) appConfig.AppLogoImage = request.App.AppLogoImage;
                if (request.App.AppLanguage != null) appConfig.AppLanguage = request.App.AppLanguage;

                // Serialize uses default options, so names are written as declared in
                // AppConfigDto. The case-insensitive reads in this class accept that form as well
                // as camelCase.
                themeConfig.AppConfig = JsonSerializer.Serialize(appConfig);
            }

            // Update layout configuration - merge nested structure
            if (request.Layout != null)
            {
                // As with App, a fresh LayoutConfigDto is the starting point when nothing usable
                // is stored.
                var layoutConfig = new LayoutConfigDto();

                // Preserve existing layout config if available
                if (!string.IsNullOrWhiteSpace(themeConfig.LayoutConfig))
                {
                    // Parse failures are caught without logging here too, so an unreadable stored
                    // layout is replaced by defaults plus the request fields.
                    try
                    {
                        layoutConfig = JsonSerializer.Deserialize<LayoutConfigDto>(
                            themeConfig.LayoutConfig,
                            new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new LayoutConfigDto();
                    }
                    catch { }
                }

                // Update root layout properties
                if (request.Layout.Skin != null) layoutConfig.Skin = request.Layout.Skin;
                if (request.Layout.Type != null) layoutConfig.Type = request.Layout.Type;
                if (request.Layout.Animation != null) layoutConfig.Animation = request.Layout.Animation;
                // Boolean layout flags use HasValue, so false can be sent to switch a flag off.
                if (request.Layout.EnableLocalStorage.HasValue) layoutConfig.EnableLocalStorage = request.Layout.EnableLocalStorage.Value;
                if (request.Layout.Customizer.HasValue) layoutConfig.Customizer = request.Layout.Customizer.Value;
                if (request.Layout.ScrollTop.HasValue) layoutConfig.ScrollTop = request.Layout.ScrollTop.Value;
                if (request.Layout.BuyNow.HasValue) layoutConfig.BuyNow = request.Layout.BuyNow.Value;

                // Update menu configuration
                if (request.Layout.Menu != null)
                {
                    // A stored layout without a Menu object gets an empty one before its fields
                    // are set, so a partial request never writes into a null Menu. Navbar and
                    // Footer below follow the same rule.
                    layoutConfig.Menu ??= new MenuConfigDto();
                    if (request.Layout.Menu.Hidden.HasValue) layoutConfig.Menu.Hidden = request.Layout.Menu.Hidden.Value;
                    if (request.Layout.Menu.Collapsed.HasValue) layoutConfig.Menu.Collapsed = request.Layout.Menu.Collapsed.Value;
                }

                // Update navbar configuration
                if (request.Layout.Navbar != null)
                {
                    layoutConfig.Navbar ??= new NavbarConfigDto();
                    if (request.Layout.Navbar.Hidden.HasValue) layoutConfig.Navbar.Hidden = request.Layout.Navbar.Hidden.Value;
                    if (request.Layout.Navbar.Type != null) layoutConfig.Navbar.Type = request.Layout.Navbar.Type;
                    if (request.Layout.Navbar.Background != null) layoutConfig.Navbar.Background = request.Layout.Navbar.Background;
                    // Navbar fields merge one at a time; for example, sending only Background
                    // keeps the stored Hidden, Type and colours.
                    if (request.Layout.Navbar.CustomBackgroundColor.HasValue) layoutConfig.Navbar.CustomBackgroundColor = request.Layout.Navbar.CustomBackgroundColor.Value;
                    if (request.Layout.Navbar.BackgroundColor != null) layoutConfig.Navbar.BackgroundColor = request.Layout.Navbar.BackgroundColor;
                }

                // Update footer configuration
                if (request.Layout.Footer != null)
                {
                    layoutConfig.Footer ??= new FooterConfigDto();
                    if (request.Layout.Footer.Hidden.HasValue) layoutConfig.Footer.Hidden = request.Layout.Footer.Hidden.Value;
                    if (request.Layout.Footer.Type != null) layoutConfig.Footer.Type = request.Layout.Footer.Type;
                    if (request.Layout.Footer.Background != null) layoutConfig.Footer.Background = request.Layout.Footer.Background;
                    if (request.Layout.Footer.CustomBackgroundColor.HasValue) layoutConfig.Footer.CustomBackgroundColor = request.Layout.Footer.CustomBackgroundColor.Value;
                    if (request.Layout.Footer.BackgroundColor != null) layoutConfig.Footer.BackgroundColor = request.Layout.Footer.BackgroundColor;
                }

                // Written back only when Layout was sent; otherwise LayoutConfig keeps its stored
                // value.
                themeConfig.LayoutConfig = JsonSerializer.Serialize(layoutConfig);
            }

            // ModifiedDate and ModifiedBy are stamped on every call, even when neither App nor
            // Layout was sent.
            themeConfig.ModifiedDate = DateTime.UtcNow;
            themeConfig.ModifiedBy = _currentUserService.UserId;
            // The row was read untracked above, so this call is what stores the merged JSON and
            // the stamps.
            await _tenantThemeConfigurationRepository.Update(themeConfig);

            return new Response<UpdateThemeConfigurationResponseDto>()
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = new UpdateThemeConfigurationResponseDto
                {
                    Id = themeConfig.Id,
                    TenantId = resolvedTenantId,
                    IsSuccess = true,
                    Message = "Updated Successfully"
                }
            };
        }
        catch (Exception ex)
        {
            // ex.Message goes into both Message fields and the Errors list returned to the caller.
            _logger.LogError(ex, "UpdateThemeConfigurationAsync - Error updating theme configuration");
            
            return new Response<UpdateThemeConfigurationResponseDto>()
            {
                IsSuccess = false,
                Message = $"Error updating theme configuration: {ex.Message}",
                Result = new UpdateThemeConfigurationResponseDto
                {
                    IsSuccess = false,
                    Message = $"Error updating theme configuration: {ex.Message}",
                    Errors = new List<string> { ex.Message }
                }
            };
        }
    }

    /// <summary>
    /// Partial update of only the SMTP fields of the tenant configuration. It follows the same
    /// create-if-missing and null-means-unchanged rules as UpdateTenantConfigurationAsync. It also
    /// stamps ModifiedDate in UTC and ModifiedBy before saving, and returns the full configuration
    /// DTO.
    /// </summary>
    public async Task<Response<GetTenantConfigurationResponseDto>> UpdateTenantSmtpSettingsAsync(long tenantId, UpdateTenantSmtpSettingsRequestDto request)
    {
        _logger.LogInformation("UpdateTenantSmtpSettingsAsync Method Running");
        _currentUserService.SetMockUser(_currentUserService.UserId, tenantId);

        var tenant = await _tenantRepository.TableNoTracking
            .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

        if (tenant == null)
        {
            return new Response<GetTenantConfigurationResponseDto>()
            {
                IsSuccess = false,
                Message = "Not Found",
            };
        }

        var configuration = await _tenantConfigurationRepository.TableNoTracking
            .FirstOrDefaultAsync(c => c.TenantId == tenantId && !c.IsDeleted);

        if (configuration == null)
        {
            configuration = new TenantConfiguration
            {
                TenantId = tenantId
            };
            // Because the row is added before the edits, a tenant's first SMTP change stores a
            // default row and then updates it with these values.
            await _tenantConfigurationRepository.Add(configuration);
        }

        if (request.SmtpSenderAddress != null) configuration.SmtpSenderAddress = request.SmtpSenderAddress;
        if (request.SmtpUserName != null) configuration.SmtpUserName = request.SmtpUserName;
        if (request.SmtpPassword != null) configuration.SmtpPassword = request.SmtpPassword;
        if (request.SmtpHost != null) configuration.SmtpHost = request.SmtpHost;
        // SmtpPort is copied without a range check. The boolean flags use HasValue, so false can
        // be sent.
        if (request.SmtpPort.HasValue) configuration.SmtpPort = request.SmtpPort.Value;
        if (request.SmtpEnableSsl.HasValue) configuration.SmtpEnableSsl = request.SmtpEnableSsl.Value;
        if (request.SmtpUseDefaultCredentials.HasValue) configuration.SmtpUseDefaultCredentials = request.SmtpUseDefaultCredentials.Value;
        if (request.SmtpIsBodyHtml.HasValue) configuration.SmtpIsBodyHtml = request.SmtpIsBodyHtml.Value;

        // The audit stamps are set here, just before the entity is passed to Update.
        configuration.ModifiedDate = DateTime.UtcNow;
        configuration.ModifiedBy = _currentUserService.UserId;

        await _tenantConfigurationRepository.Update(configuration);

        // Mapped after the update, so the response shows the stored SMTP values together with the
        // rest of the configuration.
        var dto = _mapper.Map<GetTenantConfigurationResponseDto>(configuration);
        dto.TenantName = tenant.Name;
        dto.TenantCode = tenant.TenantCode;
        dto.IsActive = tenant.IsActive;

        return new Response<GetTenantConfigurationResponseDto>()
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = dto
        };
    }
}
