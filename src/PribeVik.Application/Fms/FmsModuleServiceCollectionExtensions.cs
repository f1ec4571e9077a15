/*
 * Adds the finance module's services to the dependency container, binding each interface to one
 * implementation with scoped lifetime.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.BankAccounts;
using PribeVik.Application.Fms.Services.GlAccounts;
using PribeVik.Application.Fms.Services.GlJournals;
using PribeVik.Application.Fms.Services.GlPeriods;
using PribeVik.Application.Fms.Services.Lookups;
using PribeVik.Application.Fms.Services.Payments;

namespace PribeVik.Application.Fms;

/// <summary>
/// Extension methods for registering FMS Module services
/// </summary>
public static class FmsModuleServiceCollectionExtensions
{
    /// <summary>
    /// Registers all services from the FMS (finance) module.
    /// </summary>
    public static IServiceCollection AddFmsModule(this IServiceCollection services, IConfiguration configuration)
    {
        // Scoped means every consumer within the same scope, such as one web request in ASP.NET
        // Core, shares one instance. Registering one of these interfaces again later makes the
        // later registration win when a single instance is resolved.
        services.AddScoped<IBankAccountService, BankAccountService>();
        services.AddScoped<IGlAccountService, GlAccountService>();
        services.AddScoped<IGlPeriodService, GlPeriodService>();
        services.AddScoped<IGlJournalService, GlJournalService>();
        services.AddScoped<IPaymentService, PaymentService>();
        services.AddScoped<IFmsLookupService, FmsLookupService>();
        // Returning the collection lets callers chain further registrations.
        return services;
    }
}
