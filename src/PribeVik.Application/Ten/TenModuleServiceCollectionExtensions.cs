using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services;
using PribeVik.Application.Ten.Services.Modules;
using PribeVik.Application.Ten.Services.Screens;

namespace PribeVik.Application.Ten;

/// <summary>
/// Extension methods for registering Ten (tenant) Module services
/// </summary>
public static class TenModuleServiceCollectionExtensions
{
    /// <summary>
    /// Registers all services from the Ten module as scoped.
    /// </summary>
    public static IServiceCollection AddTenModule(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<ITenantService, TenantService>();
        services.AddScoped<ITenantConfigurationService, TenantConfigurationService>();
        services.AddScoped<IModuleService, ModuleService>();
        services.AddScoped<IScreenService, ScreenService>();
        return services;
    }
}
