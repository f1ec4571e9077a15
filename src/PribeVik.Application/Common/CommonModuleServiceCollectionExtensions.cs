/*
 * Registers the Common module's document, notification, audit and HTTP client handler services
 * with dependency injection, each as a scoped service, so every request scope gets its own
 * instance.
 */
using FluentValidation;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services.Audit;
using PribeVik.Application.Common.Services.Documents;
using PribeVik.Application.Common.Services.Notifications;
using PribeVik.Common.HttpClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace PribeVik.Application.Common;

/// <summary>
/// Extension methods para registrar serviços do módulo Common na DI
/// </summary>
public static class CommonModuleServiceCollectionExtensions
{
    public static IServiceCollection AddCommonModule(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<IDocumentService, DocumentService>();
        
        // Registrar NotificationService
        services.AddScoped<INotificationService, NotificationService>();
        // BackgroundNotificationService uses the request's ICurrentUserService only to read the
        // tenant. It then resolves its services from a new scope, so registering it as scoped ties
        // it to one request.
        services.AddScoped<IBackgroundNotificationService, BackgroundNotificationService>();
        
        // Registrar AuditService
        services.AddScoped<IAuditService, AuditService>();
        
        // Register HttpClient handler
        services.AddScoped<IClientHandler, ClientHandler>();
        
        // Returning the same collection lets callers chain further registrations.
        return services;
    }
}
