/*
 * Registers the IAM module's account, role, screen-permission, audit-log, dashboard, tenant-switch
 * and external-auth services against their interfaces, so callers resolve them by interface
 * through dependency injection.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts;
using PribeVik.Application.Iam.Services.Roles;
using PribeVik.Application.Iam.Services.AuditLogs;
using PribeVik.Application.Iam.Services.Dashboard;
using PribeVik.Application.Iam.Services.ExternalAuth;
using PribeVik.Application.Iam.Services.TenantSwitch;

namespace PribeVik.Application.Iam;

/// <summary>
/// Extension methods for registering IAM Module services
/// </summary>
public static class IamModuleServiceCollectionExtensions
{
    /// <summary>
    /// Registers all services from the IAM (Identity and Access Management) module.
    /// </summary>
    public static IServiceCollection AddIamModule(this IServiceCollection services, IConfiguration configuration)
    {
        // Scoped lifetime gives one instance per DI scope, so a singleton that takes any of these
        // services would keep a single scope's instance.
        services.AddScoped<IAccountService, AccountService>();
        services.AddScoped<IRoleService, RoleService>();
        services.AddScoped<IRoleScreenPermissionService, RoleScreenPermissionService>();
        services.AddScoped<IAuditLogService, AuditLogService>();
        services.AddScoped<IDashboardService, DashboardService>();
        services.AddScoped<ITenantSwitchService, TenantSwitchService>();
        services.AddScoped<IExternalAuthService, ExternalAuthService>();
        // Returning the same collection lets the call be chained with other registrations.
        return services;
    }
}
