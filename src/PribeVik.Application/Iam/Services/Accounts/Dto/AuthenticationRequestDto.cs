/*
 * Username and password sent to sign in, both declared non-null.
 */
namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class AuthenticationRequestDto
{
    public string Username { get; set; } = null!;
    public string Password { get; set; } = null!;
}
