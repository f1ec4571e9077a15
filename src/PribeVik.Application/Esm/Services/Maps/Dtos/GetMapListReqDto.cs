/*
 * Filters for listing maps on top of paging and sorting; a null filter is skipped, and both date
 * bounds are inclusive.
 */
using System;
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.Maps.Dtos
{
    public class GetMapListReqDto : PageSortDto
    {
        public long? Id { get; set; }
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }

        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
    }
}
