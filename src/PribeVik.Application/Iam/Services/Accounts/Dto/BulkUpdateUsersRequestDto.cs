namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// Users to change; an empty Status changes no status.
/// </summary>
public class BulkUpdateUsersRequestDto
{
    public List<long> UserIds { get; set; } = new();
    public string? Status { get; set; }
}
