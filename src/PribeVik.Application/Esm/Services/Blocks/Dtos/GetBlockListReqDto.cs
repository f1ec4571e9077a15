/*
 * Optional filters for the paged block list, which inherits its paging and sorting fields from
 * PageSortDto.
 */
using PribeVik.Common.Models.Requests;
using System;

namespace PribeVik.Application.Esm.Services.Blocks.Dtos
{
    public class GetBlockListReqDto : PageSortDto
    {
        public long? Id { get; set; }
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
    }
}
