/*
 * One row of a refund request list: the request itself, its approval and rejection trail, and
 * nested summaries of the plot file and its booking.
 */
using System;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos
{
    public class GetPlotFileRefundRequestListResDto
    {
        public long Id { get; set; }
        public long PlotFileId { get; set; }
        public decimal? RefundAmount { get; set; }
        public string RefundReason { get; set; }
        public byte Status { get; set; }
        public string RequestRemarks { get; set; }
        public long? RequestedBy { get; set; }
        public DateTime? RequestedAt { get; set; }
        /// <summary>
        /// The approval and rejection fields are all nullable, so a row can carry none of them.
        /// </summary>
        public long? ApprovedBy { get; set; }
        public DateTime? ApprovedAt { get; set; }
        public string ApprovedRemarks { get; set; }
        public long? RejectedBy { get; set; }
        public DateTime? RejectedAt { get; set; }
        public string RejectedRemarks { get; set; }
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// These are reference types with no initializer here, so either one stays null unless the
        /// code that fills the row sets it.
        /// </summary>
        public PlotFileRefundRequestPlotFileDetailDto PlotFileDetails { get; set; }
        public PlotFileRefundRequestBookingDetailDto BookingDetails { get; set; }
    }
}
