using PribeVik.Application.Common.Services.Notifications.Dto;

namespace PribeVik.Application.Common.Interfaces
{
    /// <summary>
    /// Service for creating notifications asynchronously in background without blocking main request
    /// </summary>
    public interface IBackgroundNotificationService
    {
        /// <summary>
        /// Create a notification in the background without blocking the calling thread
        /// </summary>
        /// <param name="request">Notification creation request</param>
        /// <param name="tenantId">Tenant ID (optional, will use current tenant if not provided)</param>
        /// <param name="userId">User ID (optional, will use current user if not provided)</param>
        void CreateNotificationAsync(CreateNotificationRequestDto request, long? tenantId = null, long? userId = null);
    }
}
