/*
 * Paging, sorting and optional filters for the dealer list: Id, Keyword, active flag and a
 * created-date range.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class GetDealerListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
}
