/*
 * Filters for GetListAsync on top of paging and sorting; each null filter is skipped.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Fms.Services.BankAccounts.Dtos;

public class GetBankAccountListReqDto : PageSortDto
{
    public string? Keyword { get; set; }

    public bool? IsActive { get; set; }

    public long? BankAccountTypeId { get; set; }
}
