namespace PribeVik.Common.Enums;

/// <summary>
/// Notification template, stored as its number in the notification data.
/// </summary>
public enum TemplateEnum
{
    NotificationCreated = 1,
    Reminder = 2,
    DeactivateUser = 3
}
