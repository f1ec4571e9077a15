namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// Sets a new password with the token from the e-mail.
/// </summary>
public class ResetPasswordRequestDto
{
    public string Email { get; set; } = null!;
    public string Token { get; set; } = null!;
    public string Password { get; set; } = null!;
    public string ConfirmPassword { get; set; } = null!;
}
