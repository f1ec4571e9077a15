/*
 * Declares reading, creating and read-marking of notifications, plus helpers that send or schedule
 * notices to lists of int user ids for comments, commands, tasks and reminders.
 */
using PribeVik.Application.Common.Services.Notifications.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Common.Interfaces
{
    public interface INotificationService
    {
        Task<Response<ResponseListDto<GetNotificationResponseDto>>> GetNotifications(GetNotificationRequestDto request);

        Task<Response<GetNotificationResponseDto>> CreateNotification(CreateNotificationRequestDto request);

        /// <summary>
        /// Notifications are addressed here by string id, unlike the int user ids the other members
        /// take.
        /// </summary>
        Task<Response<bool>> MarkNotificationRead(string notificationId);

        Task<Response<bool>> MarkAllReadNotifications();

        Task ReminderNotification(List<int> userIds, string action);

        Task ScheduleNotification(List<int> userIds, long entityId, string identifier, int currentUserId);

        Task ScheduleReminderNotification(List<int> userIds, int currentUserId);

        Task CommentNotification(List<int> userIds, string action);

        Task CommandNotification(List<int> userIds, long entityId, string identifier);

        Task TaskNotification(List<int> userIds, long entityId, string identifier);
    }
}
