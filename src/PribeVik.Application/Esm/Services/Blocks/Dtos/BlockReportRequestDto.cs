/*
 * Filter and output-format input for the block report, with Format defaulting to "pdf".
 */
using System;

namespace PribeVik.Application.Esm.Services.Blocks.Dtos
{
    public class BlockReportRequestDto
    {
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
        public string Format { get; set; } = "pdf";
    }
}
