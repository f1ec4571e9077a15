using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Ten.Entities;

public class Tenant : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string TenantCode { get; set; } = string.Empty;
    public string DataIsolationMode { get; set; } = string.Empty;
    public string? TimeZone { get; set; }
    public string? PrimaryDomain { get; set; }
    public string? Locale { get; set; }
    public string? Region { get; set; }
    /// <summary>
    /// TenantCode encrypted for the tid header, made on first request.
    /// </summary>
    public string? EncryptedCode { get; set; }
}
