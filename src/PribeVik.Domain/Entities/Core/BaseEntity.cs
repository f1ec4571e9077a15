namespace PribeVik.Domain.Entities.Core;

/// <summary>
/// Columns every table has: key, owning tenant, state and audit stamps.
/// </summary>
public abstract class BaseEntity
{
    public long Id { get; set; }
    public long TenantId { get; set; }
    public bool IsActive { get; set; } = true;
    public bool IsDeleted { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
    public long? ModifiedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
}
