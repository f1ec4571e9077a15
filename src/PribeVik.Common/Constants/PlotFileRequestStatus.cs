/*
 * Exposes ApprovalRequestStatus.Pending as a constant under a plot-file name.
 */
using PribeVik.Common.Enums;

namespace PribeVik.Common.Constants;

public static class PlotFileRequestStatus
{
    public const ApprovalRequestStatus Pending = ApprovalRequestStatus.Pending;
}
