/*
 * Names, by its text id, the single notification to mark as read.
 */
namespace PribeVik.Application.Common.Services.Notifications.Dto
{
    public class MarkNotificationReadRequestDto
    {
        public string NotificationId { get; set; } = null!;
    }
}
