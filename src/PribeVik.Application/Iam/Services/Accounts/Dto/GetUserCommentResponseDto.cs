/*
 * Defines one comment on a user as returned to callers. CreatedBy is null when no author is
 * recorded.
 */
namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class GetUserCommentResponseDto
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public string Comment { get; set; } = null!;
    public long? CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
}
