/*
 * Holds the query for listing merge requests, with paging and sorting inherited from PageSortDto
 * plus filters that are nullable or strings, so a caller can leave any of them out.
 */
using System;
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos
{
    public class GetPlotFileMergeRequestListReqDto : PageSortDto
    {
        public long? Id { get; set; }
        public long? MergeFromPlotFileId { get; set; }
        public long? MergeToPlotFileId { get; set; }
        public byte? Status { get; set; }
        public string Keyword { get; set; }
        public DateTime? RequestedFrom { get; set; }
        public DateTime? RequestedTo { get; set; }
    }
}
