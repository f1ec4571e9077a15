/*
 * Filters for listing refund requests, added on top of whatever PageSortDto carries. Every filter
 * is nullable or a reference type, so each can be left unset.
 */
using PribeVik.Common.Models.Requests;
using System;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos
{
    public class GetPlotFileRefundRequestListReqDto : PageSortDto
    {
        public long? Id { get; set; }
        public long? PlotFileId { get; set; }
        public byte? Status { get; set; }
        public string Keyword { get; set; }
        public DateTime? RequestedFrom { get; set; }
        public DateTime? RequestedTo { get; set; }
    }
}
