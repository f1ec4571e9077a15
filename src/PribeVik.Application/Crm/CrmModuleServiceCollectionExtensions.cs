/*
 * Registers the CRM services against their interfaces so controllers and other services can
 * receive them through injection. Startup calls AddCrmModule once, and the method returns the
 * collection so further calls can be chained.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers;
using PribeVik.Application.Crm.Services.Leads;
using PribeVik.Application.Crm.Services.Opportunities;
using PribeVik.Application.Crm.Services.Pipelines;
using PribeVik.Application.Crm.Services.PipelineStages;

namespace PribeVik.Application.Crm;

/// <summary>
/// Extension methods for registering CRM Module services
/// </summary>
public static class CrmModuleServiceCollectionExtensions
{
    public static IServiceCollection AddCrmModule(this IServiceCollection services, IConfiguration configuration)
    {
        // Every CRM service is scoped, giving one instance per request that shares that request's
        // repositories and mapper. If an interface were registered twice, the later registration
        // would win when a single instance is resolved.
        services.AddScoped<ICustomerService, CustomerService>();
        services.AddScoped<ICustomerAddressService, CustomerAddressService>();
        services.AddScoped<ICustomerContactService, CustomerContactService>();
        services.AddScoped<ICustomerRelationshipService, CustomerRelationshipService>();
        services.AddScoped<ICrmLookupService, CrmLookupService>();
        services.AddScoped<ILeadService, LeadService>();
        services.AddScoped<IOpportunityService, OpportunityService>();
        services.AddScoped<IPipelineService, PipelineService>();
        services.AddScoped<IPipelineStageService, PipelineStageService>();
        return services;
    }
}
