/*
 * Defines an e-mail verification request that pairs the address with its token.
 */
namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class VerifyEmailRequestDto
{
    public string Email { get; set; } = null!;
    public string Token { get; set; } = null!;
}
