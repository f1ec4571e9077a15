/*
 * Comment text to attach to the user given by UserId.
 */
namespace PribeVik.Application.Iam.Services.Accounts.Dto;

public class AddUserCommentRequestDto
{
    public long UserId { get; set; }
    public string Comment { get; set; } = null!;
}
