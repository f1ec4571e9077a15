/*
 * Describes a push notification by title, description and type, optionally tied to an entity by
 * name and id, and carrying an optional template number.
 */
namespace PribeVik.Application.Common.Services.Notifications.Dto
{
    public class PushNotificationDto
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string NotificationType { get; set; }
        public long? EntityId { get; set; }
        public string Entity { get; set; }
        public int? NotificationTemplate { get; set; }
    }
}
