namespace PribeVik.Application.Iam.Services.AuditLogs.Dto;

/// <summary>
/// One audit trail entry; User is the user's display name and Status is derived from Level.
/// </summary>
public class GetAuditLogResponseDto
{
    public long Id { get; set; }
    public long? UserId { get; set; }
    public string? User { get; set; }
    public string? Action { get; set; }
    public string? Resource { get; set; }
    public string? ResourceId { get; set; }
    public string? IpAddress { get; set; }
    public string? UserAgent { get; set; }
    public DateTime Timestamp { get; set; }
    public string? Level { get; set; }
    public string? Source { get; set; }
    public string? Properties { get; set; }
    public string? Exception { get; set; }
    public string? Details { get; set; }
    public string? Status { get; set; }
}
