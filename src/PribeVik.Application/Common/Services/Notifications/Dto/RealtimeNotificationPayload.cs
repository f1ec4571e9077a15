/*
 * Payload for a live notification. Fields left unset default to an "Info" type in the "System"
 * category with "Normal" priority, an empty message, and a timestamp taken in UTC when the object
 * is built. An optional action with parameters, an entity reference, free-form metadata and an
 * acknowledgment flag can be added on top.
 */
using System;
using System.Collections.Generic;

namespace PribeVik.Application.Common.Services.Notifications.Dto
{
    public class RealtimeNotificationPayload
    {
        public string NotificationId { get; set; } = null!;
        public string Title { get; set; } = null!;
        public string Message { get; set; } = string.Empty;
        public string NotificationType { get; set; } = "Info";
        public string Category { get; set; } = "System";
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
        public string Priority { get; set; } = "Normal";
        public string? Action { get; set; }
        public Dictionary<string, object>? ActionParams { get; set; }
        public long? EntityId { get; set; }
        public string? EntityType { get; set; }
        public Dictionary<string, object>? Metadata { get; set; }
        public bool RequiresAcknowledgment { get; set; }
    }
}
