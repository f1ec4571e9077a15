/*
 * Input for opening a refund request against one plot file, where only PlotFileId is marked
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos
{
    public class CreatePlotFileRefundRequestReqDto
    {
        [Required]
        public long PlotFileId { get; set; }

        /// <summary>
        /// This is nullable, so a request can be created without stating an amount.
        /// </summary>
        public decimal? RefundAmount { get; set; }

        [MaxLength(500)]
        public string RefundReason { get; set; }

        [MaxLength(2000)]
        public string RequestRemarks { get; set; }
    }
}
