/*
 * Returned after a refund request is created. It echoes the stored request's fields together with
 * its new id, its numeric status, and who made the request and when.
 */
using System;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos
{
    public class CreatePlotFileRefundRequestResDto
    {
        public long Id { get; set; }
        public long PlotFileId { get; set; }
        public decimal? RefundAmount { get; set; }
        public string RefundReason { get; set; }
        public byte Status { get; set; }
        public string RequestRemarks { get; set; }
        public long? RequestedBy { get; set; }
        public DateTime? RequestedAt { get; set; }
    }
}
