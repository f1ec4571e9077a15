namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// The new status of one user: Active, Locked or Disabled.
/// </summary>
public class ChangeUserStatusRequestDto
{
    public long UserId { get; set; }
    public string Status { get; set; } = null!;
}
