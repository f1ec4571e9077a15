/*
 * Runs the tenant endpoints end to end through the shared ApiFactory fixture: tenant create, read,
 * update, toggle and delete, per-tenant configuration and theme, module and screen switches, the
 * tenant code and startup info, and module and screen CRUD. Most tests start with NewTenantAsync,
 * which signs in the admin and creates a tenant whose name, code and domain come from one random
 * code, so tests never collide. StartupInfoAsync reads startup info with an unauthenticated
 * client, which shows which endpoints work without sign-in.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Application.Ten.Services.Modules.Dtos;
using PribeVik.Application.Ten.Services.Screens.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Tests;

public class TenantTests(ApiFactory api) : IClassFixture<ApiFactory>
{
    /// <summary>
    /// Returns the signed-in admin client with the created tenant, so callers act as admin on it.
    /// </summary>
    private async Task<(HttpClient Admin, CreateTenantResDto Tenant)> NewTenantAsync()
    {
        var admin = await api.SignedInClientAsync();
        // T plus the first eight hex digits of a new GUID, such as a nine-character code, is used
        // as name, code and, with .test appended, as domain.
        var code = "T" + Guid.NewGuid().ToString("N")[..8];
        var created = await admin.PostAsync<CreateTenantResDto>("api/Tenant/CreateTenant",
            new { Name = code, TenantCode = code, DataIsolationMode = "Shared", PrimaryDomain = code + ".test" });
        // The reply message is passed to the assertion so a failed creation shows the server's
        // reason.
        Assert.True(created.IsSuccess, created.Message);
        return (admin, created.Result!);
    }

    /// <summary>
    /// Uses a client with no sign-in, so every caller also checks that this endpoint is anonymous.
    /// </summary>
    private Task<Response<GetTenantStartupInfoResponseDto>> StartupInfoAsync(string domain)
        => api.Client().GetAsync<GetTenantStartupInfoResponseDto>($"api/TenantConfiguration/GetTenantStartupInfoByDomain?domain={domain}");

    [Fact]
    public async Task CreateTenant_AddsAdminAndUserRoles_ModulesAndScreens()
    {
        var (admin, tenant) = await NewTenantAsync();

        using (var scope = api.Services.CreateScope())
        {
            var identity = scope.ServiceProvider.GetRequiredService<IIdentityService>();
            // A fresh scope resolves the identity service directly to confirm the Admin and User
            // roles were created for the new tenant.
            Assert.NotNull(await identity.GetRoleAsync("Admin", tenant.Id));
            Assert.NotNull(await identity.GetRoleAsync("User", tenant.Id));
        }
        var modules = (await admin.GetAsync<List<ModuleInfoDto>>($"api/TenantConfiguration/GetTenantModules?tenantId={tenant.Id}")).Result!;
        var screens = (await admin.GetAsync<List<ScreenInfoDto>>($"api/TenantConfiguration/GetTenantScreens?tenantId={tenant.Id}")).Result!;
        // The modules are compared in order, so a new tenant must get exactly these five in this
        // sequence.
        Assert.Equal(["iam", "common", "crm", "esm", "fms"], modules.Select(m => m.Code));
        Assert.Contains(screens, s => s.Code == "document");
        // The tenant screen is not given to the new tenant, while document is.
        Assert.DoesNotContain(screens, s => s.Code == "tenant");
    }

    [Fact]
    public async Task CreateTenant_DuplicateCodeOrDomain_IsRefused()
    {
        var (admin, tenant) = await NewTenantAsync();

        var sameCode = await admin.PostAsync<CreateTenantResDto>("api/Tenant/CreateTenant",
            new { Name = "x", tenant.TenantCode, DataIsolationMode = "Shared", PrimaryDomain = "other.test" });
        var sameDomain = await admin.PostAsync<CreateTenantResDto>("api/Tenant/CreateTenant",
            new { Name = "x", TenantCode = "OTHER", DataIsolationMode = "Shared", tenant.PrimaryDomain });

        Assert.Equal($"Tenant with code '{tenant.TenantCode}' already exists.", sameCode.Message);
        Assert.Equal($"Tenant with domain '{tenant.PrimaryDomain}' already exists.", sameDomain.Message);
    }

    [Fact]
    public async Task ReadTenant_ByIdDomainCodeAndList()
    {
        var (admin, tenant) = await NewTenantAsync();
        // Lookups by domain and by code work without sign-in, while by id and the full list use
        // the admin.
        var anonymous = api.Client();

        Assert.Equal(tenant.Name, (await admin.GetAsync<CreateTenantResDto>($"api/Tenant/GetTenantById?tenantId={tenant.Id}")).Result!.Name);
        Assert.Equal(tenant.Id, (await anonymous.GetAsync<CreateTenantResDto>($"api/Tenant/GetTenantByDomain?domain={tenant.PrimaryDomain}")).Result!.Id);
        Assert.Equal(tenant.Id, (await anonymous.GetAsync<CreateTenantResDto>($"api/Tenant/GetTenantByCode?tenantCode={tenant.TenantCode}")).Result!.Id);
        Assert.Contains((await admin.GetAsync<List<CreateTenantResDto>>("api/Tenant/GetAllTenants")).Result!, t => t.Id == tenant.Id);
        Assert.Equal("Not Found", (await admin.GetAsync<CreateTenantResDto>("api/Tenant/GetTenantById?tenantId=99999")).Message);
    }

    [Fact]
    public async Task UpdateTenant_Renames_RefusesTakenDomain()
    {
        var (admin, tenant) = await NewTenantAsync();
        // Code and domain are sent unchanged so that only the name changes.
        var request = new { Name = "Renamed", tenant.TenantCode, DataIsolationMode = "Shared", tenant.PrimaryDomain };

        Assert.True((await admin.SendAsync<bool>(HttpMethod.Put, $"api/Tenant/UpdateTenant/{tenant.Id}", request)).Result);
        Assert.Equal("Renamed", (await admin.GetAsync<CreateTenantResDto>($"api/Tenant/GetTenantById?tenantId={tenant.Id}")).Result!.Name);
        // The with expression copies the anonymous request and swaps the domain for localhost,
        // which another tenant already uses.
        var taken = await admin.SendAsync<bool>(HttpMethod.Put, $"api/Tenant/UpdateTenant/{tenant.Id}", request with { PrimaryDomain = "localhost" });
        Assert.Equal("Tenant with domain 'localhost' already exists.", taken.Message);
    }

    [Fact]
    public async Task DeactivateActivateDelete_ChangeWhatLookupsFind()
    {
        var (admin, tenant) = await NewTenantAsync();
        var byDomain = $"api/Tenant/GetTenantByDomain?domain={tenant.PrimaryDomain}";

        Assert.True((await admin.SendAsync<bool>(HttpMethod.Post, $"api/Tenant/DeactivateTenant/{tenant.Id}")).Result);
        // A deactivated tenant can no longer be found by its domain.
        Assert.False((await admin.GetAsync<CreateTenantResDto>(byDomain)).IsSuccess);
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Post, $"api/Tenant/ActivateTenant/{tenant.Id}")).Result);
        Assert.True((await admin.GetAsync<CreateTenantResDto>(byDomain)).IsSuccess);
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Delete, $"api/Tenant/DeleteTenant/{tenant.Id}")).Result);
        Assert.Equal("Not Found", (await admin.GetAsync<CreateTenantResDto>($"api/Tenant/GetTenantById?tenantId={tenant.Id}")).Message);
        // A second delete of the same tenant reports Not Found.
        Assert.Equal("Not Found", (await admin.SendAsync<bool>(HttpMethod.Delete, $"api/Tenant/DeleteTenant/{tenant.Id}")).Message);
    }

    [Fact]
    public async Task TenantCode_IsKept_AndFindsStartupInfoThroughTidHeader()
    {
        var (admin, tenant) = await NewTenantAsync();
        var code = (await admin.GetAsync<GetTenantCodeResDto>($"api/Tenant/GetOrCreateTenantCode?tenantId={tenant.Id}")).Result!.EncryptedCode;
        // A second call returns the same EncryptedCode, so the code is created once and reused
        // afterwards.
        Assert.Equal(code, (await admin.GetAsync<GetTenantCodeResDto>($"api/Tenant/GetOrCreateTenantCode?tenantId={tenant.Id}")).Result!.EncryptedCode);

        var client = api.Client();
        // The tid header carries the code, which lets the startup lookup find the tenant without a
        // domain parameter.
        client.DefaultRequestHeaders.Add("tid", code);
        Assert.Equal(tenant.Id, (await client.GetAsync<GetTenantStartupInfoResponseDto>("api/TenantConfiguration/GetTenantStartupInfoByDomain")).Result!.TenantId);
        // Without a domain parameter and without the header, the lookup is refused.
        Assert.Equal("Domain is required", (await api.Client().GetAsync<GetTenantStartupInfoResponseDto>("api/TenantConfiguration/GetTenantStartupInfoByDomain")).Message);
    }

    [Fact]
    public async Task StartupInfoByDomain_IsAnonymous_ShowsEnabledModulesAndScreens()
    {
        var (admin, tenant) = await NewTenantAsync();
        var info = (await StartupInfoAsync(tenant.PrimaryDomain)).Result!;
        Assert.Equal(tenant.Name, info.TenantName);
        var crm = info.Modules.Single(m => m.Code == "crm");
        var document = info.Screens.Single(s => s.Code == "document");

        // Turning off crm also removes its screens, as checked below through ModuleId.
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Put, $"api/TenantConfiguration/EnableDisableModule/{tenant.Id}", new { ModuleId = crm.Id, IsEnabled = false })).Result);
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Put, $"api/TenantConfiguration/EnableDisableScreen/{tenant.Id}", new { ScreenId = document.Id, IsEnabled = false })).Result);
        info = (await StartupInfoAsync(tenant.PrimaryDomain)).Result!;
        Assert.DoesNotContain(info.Modules, m => m.Code == "crm");
        // The document screen is hidden by its own switch, and every crm screen by the module
        // switch.
        Assert.DoesNotContain(info.Screens, s => s.Code == "document" || s.ModuleId == crm.Id);
        Assert.Equal("Not Found", (await StartupInfoAsync("unknown.test")).Message);
    }

    [Fact]
    public async Task EnableDisableModule_OfAnotherTenant_IsRefused()
    {
        var (admin, tenant) = await NewTenantAsync();
        // Takes the first module listed for tenant id 1, which does not belong to the new tenant.
        var ownModule = (await admin.GetAsync<List<ModuleInfoDto>>("api/TenantConfiguration/GetTenantModules?tenantId=1")).Result![0];

        var toggled = await admin.SendAsync<bool>(HttpMethod.Put, $"api/TenantConfiguration/EnableDisableModule/{tenant.Id}", new { ModuleId = ownModule.Id, IsEnabled = false });

        // Module switches are checked against the tenant in the route, so another tenant's module
        // id is refused.
        Assert.Equal("Module not found for this tenant", toggled.Message);
    }

    [Fact]
    public async Task TenantConfiguration_UpdateAndSmtp_KeepOneConfigurationPerTenant()
    {
        var (admin, tenant) = await NewTenantAsync();

        var updated = await admin.SendAsync<GetTenantConfigurationResponseDto>(HttpMethod.Put, $"api/TenantConfiguration/UpdateTenantConfiguration/{tenant.Id}", new { PrimaryColor = "#123456" });
        // General and SMTP settings are written by separate calls but must land in one record, as
        // the single read below shows.
        var smtp = await admin.SendAsync<GetTenantConfigurationResponseDto>(HttpMethod.Put, $"api/TenantConfiguration/UpdateTenantSmtpSettings/{tenant.Id}", new { SmtpHost = "smtp.test", SmtpPort = 2525 });
        var read = (await admin.GetAsync<GetTenantConfigurationResponseDto>($"api/TenantConfiguration/GetTenantConfiguration?tenantId={tenant.Id}")).Result!;

        Assert.True(updated.IsSuccess && smtp.IsSuccess);
        Assert.Equal(("#123456", "smtp.test", 2525), (read.PrimaryColor, read.SmtpHost, read.SmtpPort));
        // An unknown tenant id is refused even with an empty body.
        Assert.Equal("Not Found", (await admin.SendAsync<GetTenantConfigurationResponseDto>(HttpMethod.Put, "api/TenantConfiguration/UpdateTenantConfiguration/99999", new { })).Message);
    }

    [Fact]
    public async Task ThemeConfiguration_UpdatesMergeIntoStoredTheme()
    {
        var (admin, tenant) = await NewTenantAsync();
        var url = $"api/TenantConfiguration/UpdateThemeConfiguration?tenantId={tenant.Id}";

        // Each update sends only one section of the theme.
        Assert.True((await admin.SendAsync<UpdateThemeConfigurationResponseDto>(HttpMethod.Put, url, new { App = new { AppName = "Acme" } })).IsSuccess);
        Assert.True((await admin.SendAsync<UpdateThemeConfigurationResponseDto>(HttpMethod.Put, url, new { Layout = new { Skin = "dark" } })).IsSuccess);
        var theme = (await admin.GetAsync<GetThemeConfigurationResponseDto>($"api/TenantConfiguration/GetThemeConfiguration?tenantId={tenant.Id}")).Result!;

        // The App section from the first update survives the second update, which touched only
        // Layout.
        Assert.Equal(("Acme", "dark"), (theme.App.AppName, theme.Layout.Skin));
    }

    [Fact]
    public async Task DisableEnableTenant_AndReseedAddsNothing()
    {
        var (admin, tenant) = await NewTenantAsync();
        var modulesUrl = $"api/TenantConfiguration/GetTenantModules?tenantId={tenant.Id}";
        // The module count is taken before reseeding to show that seeding again adds none.
        var count = (await admin.GetAsync<List<ModuleInfoDto>>(modulesUrl)).Result!.Count;

        Assert.True((await admin.SendAsync<bool>(HttpMethod.Post, $"api/TenantConfiguration/DisableTenant/{tenant.Id}")).Result);
        // A disabled tenant gets no startup info, just as an unknown domain does.
        Assert.Equal("Not Found", (await StartupInfoAsync(tenant.PrimaryDomain)).Message);
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Post, $"api/TenantConfiguration/EnableTenant/{tenant.Id}")).Result);
        Assert.True((await StartupInfoAsync(tenant.PrimaryDomain)).IsSuccess);
        (await admin.PostAsync($"api/TenantConfiguration/SeedModulesAndScreens/{tenant.Id}", null)).EnsureSuccessStatusCode();
        Assert.Equal(count, (await admin.GetAsync<List<ModuleInfoDto>>(modulesUrl)).Result!.Count);
    }

    [Fact]
    public async Task Module_CreateReadListUpdateDelete()
    {
        var admin = await api.SignedInClientAsync();
        // The code extra and the name Extra must be unique in this class's fixture for the keyword
        // search below to find one module.
        var id = (await admin.PostAsync<CreateModuleResDto>("api/Module/CreateModule", new { Code = "extra", Name = "Extra" })).Result!.Id;

        Assert.Equal("Extra", (await admin.GetAsync<GetModuleResDto>($"api/Module/GetModuleById?id={id}")).Result!.Name);
        Assert.Equal(id, (await admin.GetAsync<ResponseListDto<GetModuleListResDto>>("api/Module/GetModules?keyword=Extra")).Result!.Items.Single().Id);
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Put, $"api/Module/UpdateModule/{id}", new { Code = "extra", Name = "Renamed", IsActive = false })).Result);
        // The update's IsActive=false is kept and shows on the next read.
        Assert.False((await admin.GetAsync<GetModuleResDto>($"api/Module/GetModuleById?id={id}")).Result!.IsActive);
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Delete, $"api/Module/DeleteModule/{id}")).Result);
        // After deletion the module is not found by id.
        Assert.Equal("Not Found", (await admin.GetAsync<GetModuleResDto>($"api/Module/GetModuleById?id={id}")).Message);
    }

    [Fact]
    public async Task Screen_CreateReadListUpdateDelete()
    {
        var admin = await api.SignedInClientAsync();
        // A new module gives the screen a parent whose name the screen lookup reports.
        var moduleId = (await admin.PostAsync<CreateModuleResDto>("api/Module/CreateModule", new { Code = "host", Name = "Host" })).Result!.Id;
        var id = (await admin.PostAsync<CreateScreenResDto>("api/Screen/CreateScreen", new { ModuleId = moduleId, Code = "page", Name = "Page" })).Result!.Id;

        Assert.Equal("Host", (await admin.GetAsync<GetScreenResDto>($"api/Screen/GetScreenById?id={id}")).Result!.ModuleName);
        // Filtering by the new module must list exactly this one screen.
        Assert.Equal(id, (await admin.GetAsync<ResponseListDto<GetScreenListResDto>>($"api/Screen/GetScreens?moduleId={moduleId}")).Result!.Items.Single().Id);
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Put, $"api/Screen/UpdateScreen/{id}", new { ModuleId = moduleId, Code = "page", Name = "Renamed" })).Result);
        Assert.Equal("Renamed", (await admin.GetAsync<GetScreenResDto>($"api/Screen/GetScreenById?id={id}")).Result!.Name);
        Assert.True((await admin.SendAsync<bool>(HttpMethod.Delete, $"api/Screen/DeleteScreen/{id}")).Result);
        // A second delete of the same screen reports Not Found.
        Assert.Equal("Not Found", (await admin.SendAsync<bool>(HttpMethod.Delete, $"api/Screen/DeleteScreen/{id}")).Message);
    }
}
