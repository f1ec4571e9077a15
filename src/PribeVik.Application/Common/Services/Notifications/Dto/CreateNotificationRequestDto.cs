/*
 * Carries the fields needed to store one notification for a user; Type is "Info" unless the caller
 * sets it.
 */
namespace PribeVik.Application.Common.Services.Notifications.Dto
{
    public class CreateNotificationRequestDto
    {
        public long UserId { get; set; }
        public string Title { get; set; } = null!;
        public string Message { get; set; } = null!;
        public string Type { get; set; } = "Info";
        public string? Data { get; set; }
        public string? ActionUrl { get; set; }
    }
}
