namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// Which users to export (the listing filters) and as what: Excel, CSV or PDF.
/// </summary>
public class ExportUsersRequestDto
{
    public string ExportFormat { get; set; } = null!;
    public string? Keyword { get; set; }
    public string? Status { get; set; }
    public long? RoleId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
    public DateTime? LastLoginFrom { get; set; }
    public DateTime? LastLoginTo { get; set; }
}
