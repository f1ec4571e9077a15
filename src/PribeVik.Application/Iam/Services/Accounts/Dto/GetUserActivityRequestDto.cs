/*
 * Defines the paging and sorting request for one user's activity, with UserId added to the
 * inherited fields.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class GetUserActivityRequestDto : PageSortDto
{
    public long UserId { get; set; }
}
