using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// User listing filters; each null filter is skipped. Status is Invited, Active, Locked or Disabled.
/// </summary>
public class GetUserListingRequestDto : PageSortDto
{
    public long? Id { get; set; }
    public string? Keyword { get; set; }
    public string? Status { get; set; }
    public long? RoleId { get; set; }
    public string? Location { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public DateTime? LastLoginFrom { get; set; }
    public DateTime? LastLoginTo { get; set; }
}
