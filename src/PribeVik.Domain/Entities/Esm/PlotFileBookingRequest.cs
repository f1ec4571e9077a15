/*
 * An approval request to book a plot file, carrying a booking number, serialized booking data, a
 * status, and who requested, approved or rejected it, when, and with what remarks.
 */
using PribeVik.Common.Enums;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotFileBookingRequest : BaseEntity
{
    public long PlotFileId { get; set; }
    public string? BookingNo { get; set; }
    /// <summary>The requested booking (CreateBookingReqDto as JSON), created when approved.</summary>
    public string? BookingData { get; set; }
    /// <summary>
    /// Neither PlotFileId nor BookingId has a navigation property on this type, so related rows
    /// must be looked up by id.
    /// </summary>
    public long? BookingId { get; set; }
    public ApprovalRequestStatus Status { get; set; }
    public long? RequestedBy { get; set; }
    public DateTime? RequestedAt { get; set; }
    public long? ApprovedBy { get; set; }
    public DateTime? ApprovedAt { get; set; }
    public string? ApprovedRemarks { get; set; }
    public long? RejectedBy { get; set; }
    public DateTime? RejectedAt { get; set; }
    public string? RejectedRemarks { get; set; }
}
