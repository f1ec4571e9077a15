/*
 * Carries the optional rejection remark for a refund request, capped at 2000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos
{
    public class RejectPlotFileRefundRequestDto
    {
        [MaxLength(2000)]
        public string RejectedRemarks { get; set; }
    }
}
