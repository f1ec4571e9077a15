using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services.Notifications.Dto;
using PribeVik.Application.Iam.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Security.Claims;
using System.Threading.Tasks;

namespace PribeVik.Application.Common.Services.Notifications;

/// <summary>
/// Service to create notifications in background without blocking main request
/// Uses IServiceScopeFactory to create a new scope, avoiding conflicts with main request scope
/// </summary>
public class BackgroundNotificationService : IBackgroundNotificationService
{
    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly ILogger<BackgroundNotificationService> _logger;
    private readonly ICurrentUserService _currentUserService;

    public BackgroundNotificationService(
        IServiceScopeFactory serviceScopeFactory,
        ILogger<BackgroundNotificationService> logger,
        ICurrentUserService currentUserService)
    {
        _serviceScopeFactory = serviceScopeFactory;
        _logger = logger;
        _currentUserService = currentUserService;
    }

    /// <summary>
    /// Returns at once without awaiting; callers get no result or exception. The tenant and user
    /// are read here, on the request thread, while the request's user context is still available.
    /// </summary>
    public void CreateNotificationAsync(CreateNotificationRequestDto request, long? tenantId = null, long? userId = null)
    {
        var finalTenantId = tenantId ?? _currentUserService.TenantId;
        var finalUserId = userId ?? request.UserId;
        // The discarded task is never observed; failures surface only through the catch block's
        // log.
        _ = Task.Run(async () =>
        {
            // A new scope keeps request-scoped services from being used after the request ends; it
            // is disposed when the task finishes.
            using var scope = _serviceScopeFactory.CreateScope();
            try
            {
                // Resolve NotificationService do escopo isolado
                var notificationService = scope.ServiceProvider.GetRequiredService<INotificationService>();
                var currentUserService = scope.ServiceProvider.GetRequiredService<ICurrentUserService>();
                var scopedLogger = scope.ServiceProvider.GetRequiredService<ILogger<BackgroundNotificationService>>();

                // Preparar user mock para bypass do filtro global no escopo da tarefa de background
                var backgroundUserId = finalUserId > 0 ? finalUserId : 1;
                currentUserService.SetMockUser(backgroundUserId, finalTenantId);

                // Criar notification no escopo isolado.
                await notificationService.CreateNotification(request);
            }
            catch (Exception ex)
            {
                // Logging failures are swallowed so that no exception escapes the unobserved task.
                try
                {
                    var logger = scope.ServiceProvider.GetService<ILogger<BackgroundNotificationService>>();
                    // Logs request.UserId, which can differ from the finalUserId actually used
                    // when userId was passed in.
                    logger?.LogError(ex, "Error creating background notification for user {UserId}", request.UserId);
                }
                catch { }
            }
        }); // Fire-and-forget intencional - escopo isolado garante seguranca DI
    }
}
