/*
 * The shape in which a stored notification is returned to callers, with its read state and read
 * time, optional JSON data and action link, the owning user id, and the Id carried as text.
 */
using System;

namespace PribeVik.Application.Common.Services.Notifications.Dto
{
    public class GetNotificationResponseDto
    {
        public string? Id { get; set; }
        public string Title { get; set; } = null!;
        public string Message { get; set; } = null!;
        public string Type { get; set; } = null!;
        public DateTime CreatedDate { get; set; }
        public bool IsRead { get; set; }
        public DateTime? ReadDate { get; set; }
        public string? Data { get; set; }
        public string? ActionUrl { get; set; }
        public long UserId { get; set; }
    }
}
