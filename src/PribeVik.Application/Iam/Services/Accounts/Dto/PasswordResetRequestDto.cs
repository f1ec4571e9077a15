namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// Password change of the signed-in user.
/// </summary>
public class PasswordResetRequestDto
{
    public string OldPassword { get; set; } = null!;
    public string NewPassword { get; set; } = null!;
    public string ConfirmPassword { get; set; } = null!;
}
