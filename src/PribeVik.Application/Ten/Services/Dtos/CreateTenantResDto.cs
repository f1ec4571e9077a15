/*
 * Describes a created tenant: the same eight strings as the create request, plus Id, IsActive and
 * CreatedDate. Only the four optional strings default to empty.
 */
namespace PribeVik.Application.Ten.Services.Dtos;

public class CreateTenantResDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string TenantCode { get; set; }
    public string DataIsolationMode { get; set; }
    public string TimeZone { get; set; } = string.Empty;
    public string PrimaryDomain { get; set; } = string.Empty;
    public string Locale { get; set; } = string.Empty;
    public string Region { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
