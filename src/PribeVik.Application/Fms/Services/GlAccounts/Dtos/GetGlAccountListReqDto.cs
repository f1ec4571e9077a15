/*
 * Filters for the GL account GetListAsync on top of paging and sorting; each null filter is
 * skipped.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Fms.Services.GlAccounts.Dtos;

public class GetGlAccountListReqDto : PageSortDto
{
    public string? Keyword { get; set; }

    public bool? IsActive { get; set; }

    public long? GlAccountTypeId { get; set; }
}
