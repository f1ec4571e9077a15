using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Iam.Services.AuditLogs.Dto;

/// <summary>
/// Audit log filters; each null filter is skipped. Status is "success" or "failed".
/// </summary>
public class GetAuditLogRequestDto : PageSortDto
{
    public long? UserId { get; set; }
    public string? Action { get; set; }
    public string? Source { get; set; }
    public string? Level { get; set; }
    public string? IpAddress { get; set; }
    public string? Status { get; set; }
    public string? Keyword { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
}
