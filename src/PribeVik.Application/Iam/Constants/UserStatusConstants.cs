namespace PribeVik.Application.Iam.Constants;

/// <summary>
/// The user statuses that listings derive and filters accept.
/// </summary>
public static class UserStatusConstants
{
    public const string Invited = "Invited";
    public const string Active = "Active";
    public const string Locked = "Locked";
    public const string Disabled = "Disabled";
}
