/*
 * Carries the optional approval remark for a plot file refund request, capped at 2000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos
{
    public class ApprovePlotFileRefundRequestDto
    {
        [MaxLength(2000)]
        public string ApprovedRemarks { get; set; }
    }
}
