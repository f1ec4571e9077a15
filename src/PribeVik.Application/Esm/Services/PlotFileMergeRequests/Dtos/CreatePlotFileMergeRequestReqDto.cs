/*
 * Defines the input for creating a merge request, which names the source and target plot files by
 * id and may include remarks, and the result returned after creation, which adds the new Id, a
 * status byte and who requested it and when.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos
{
    public class CreatePlotFileMergeRequestReqDto
    {
        [Required]
        public long MergeFromPlotFileId { get; set; }

        [Required]
        public long MergeToPlotFileId { get; set; }

        [MaxLength(2000)]
        public string RequestRemarks { get; set; }
    }

    public class CreatePlotFileMergeRequestResDto
    {
        public long Id { get; set; }
        public long MergeFromPlotFileId { get; set; }
        public long MergeToPlotFileId { get; set; }
        public byte Status { get; set; }
        public string RequestRemarks { get; set; }
        public long? RequestedBy { get; set; }
        public DateTime? RequestedAt { get; set; }
    }
}
