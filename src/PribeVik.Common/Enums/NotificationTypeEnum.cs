/*
 * Defines the notification kinds. Numbering starts at 1, so the default value 0 is not a named
 * member.
 */
namespace PribeVik.Common.Enums;

public enum NotificationTypeEnum
{
    Info = 1,
    Warning = 2
}
