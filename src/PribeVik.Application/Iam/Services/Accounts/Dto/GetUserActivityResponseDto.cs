namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// One audit trail entry of the user.
/// </summary>
public class GetUserActivityResponseDto
{
    public long Id { get; set; }
    public string? Action { get; set; }
    public string? Details { get; set; }
    public string? IpAddress { get; set; }
    public string? UserAgent { get; set; }
    public DateTime Timestamp { get; set; }
}
