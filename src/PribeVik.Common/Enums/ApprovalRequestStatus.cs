namespace PribeVik.Common.Enums;

/// <summary>
/// State of a plot-file request; stored and sent as its byte value.
/// </summary>
public enum ApprovalRequestStatus : byte
{
    Pending = 0,
    Approved = 1,
    Rejected = 2
}
