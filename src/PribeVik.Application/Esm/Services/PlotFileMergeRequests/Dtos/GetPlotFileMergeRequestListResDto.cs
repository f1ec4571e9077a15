/*
 * Defines two read shapes for merge requests, one for each list row and one for a single request.
 * Both carry the source and target plot file ids and a status byte. Each also has three audit
 * groups for the requester, approver and rejecter, each with a nullable who and when plus remarks.
 * Both end with summary objects for the customer and for both plot files and both bookings.
 */
using System;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

namespace PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos
{
    public class GetPlotFileMergeRequestListResDto
    {
        public long Id { get; set; }
        public long MergeFromPlotFileId { get; set; }
        public long MergeToPlotFileId { get; set; }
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

        public DateTime CreatedDate { get; set; }

        // Summary fields
        public CustomerSummaryDto Customer { get; set; }
        /// <summary>
        /// Each From and To pair matches MergeFromPlotFileId and MergeToPlotFileId, and the summary
        /// types come from the two DTO namespaces imported above.
        /// </summary>
        public PlotFileBasicDto FromPlotFile { get; set; }
        public PlotFileBasicDto ToPlotFile { get; set; }
        public BookingBasicDto FromBooking { get; set; }
        public BookingBasicDto ToBooking { get; set; }
    }

    public class GetPlotFileMergeRequestResDto
    {
        public long Id { get; set; }
        public long MergeFromPlotFileId { get; set; }
        public long MergeToPlotFileId { get; set; }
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

        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Only the single-request shape has CreatedBy; the list row does not.
        /// </summary>
        public long? CreatedBy { get; set; }

        // Summary fields
        public CustomerSummaryDto Customer { get; set; }
        public PlotFileBasicDto FromPlotFile { get; set; }
        public PlotFileBasicDto ToPlotFile { get; set; }
        public BookingBasicDto FromBooking { get; set; }
        public BookingBasicDto ToBooking { get; set; }
    }
}
