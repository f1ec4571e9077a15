/*
 * Defines the short identity of a user with profile access. FullName starts empty rather than
 * null, and Email is required.
 */
namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class GetUserProfileAccessResponseDto
{
    public long Id { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string FullName { get; set; } = string.Empty;
    public string Email { get; set; } = null!;
}
