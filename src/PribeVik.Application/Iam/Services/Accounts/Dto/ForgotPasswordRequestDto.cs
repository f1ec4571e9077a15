/*
 * Email address for which a password reset is requested.
 */
namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class ForgotPasswordRequestDto
{
    public string Email { get; set; } = null!;
}
