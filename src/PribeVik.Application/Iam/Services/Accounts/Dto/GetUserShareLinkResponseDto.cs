/*
 * Defines a generated share link: its token, full URL, expiry time and read-only flag.
 */
namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class GetUserShareLinkResponseDto
{
    public string ShareToken { get; set; } = null!;
    public string ShareUrl { get; set; } = null!;
    public DateTime ExpiresAt { get; set; }
    public bool IsReadOnly { get; set; }
}
