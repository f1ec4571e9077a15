namespace PribeVik.Common.Models.Settings;

/// <summary>
/// Bound from configuration; nothing sends through a notification hub, so no member is read.
/// </summary>
public class AzureNotificationHubSettings
{
}
