/*
 * Carries optional rejection remarks for a merge request, validated to at most 2000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos
{
    public class RejectPlotFileMergeRequestDto
    {
        [MaxLength(2000)]
        public string RejectedRemarks { get; set; }
    }
}
