/*
 * Single map detail, like the list row but with Name declared non-null and the owning TenantId
 * added.
 */
namespace PribeVik.Application.Esm.Services.Maps.Dtos;

public class GetMapResDto
{
    public long Id { get; set; }
    public string Name { get; set; } = null!;
    public string? Notes { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
    public long TenantId { get; set; }
}
