/*
 * Full detail of a single refund request. It has the list row's fields plus CreatedBy, along with
 * the same nested plot file and booking summaries.
 */
using System;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos
{
    public class GetPlotFileRefundRequestResDto
    {
        public long Id { get; set; }
        public long PlotFileId { get; set; }
        public decimal? RefundAmount { get; set; }
        public string RefundReason { get; set; }
        public byte Status { get; set; }
        public string RequestRemarks { get; set; }
        public long? RequestedBy { get; set; }
        public DateTime? RequestedAt { get; set; }
        public long? ApprovedBy { get; set; }
        public DateTime? ApprovedAt { get; set; }
        public string ApprovedRemarks { get; set; }
        public long? RejectedBy { get; set; }
        public DateTime? RejectedAt { get; set; }
        public string RejectedRemarks { get; set; }
        /// <summary>
        /// This is non-nullable, unlike the requested, approved and rejected timestamps, so it
        /// always holds a value and is DateTime.MinValue if it is never assigned.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public long? CreatedBy { get; set; }

        /// <summary>
        /// These reuse the list row's nested types, so changing either type changes both responses.
        /// </summary>
        public PlotFileRefundRequestPlotFileDetailDto PlotFileDetails { get; set; }
        public PlotFileRefundRequestBookingDetailDto BookingDetails { get; set; }
    }
}
