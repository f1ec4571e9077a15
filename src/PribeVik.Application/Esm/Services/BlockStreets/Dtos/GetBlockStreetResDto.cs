/*
 * Single street detail, mapped from the entity with its block included. It adds TenantId to the
 * list row's fields, and BlockName is flattened from Block.Name.
 */
namespace PribeVik.Application.Esm.Services.BlockStreets.Dtos;

public class GetBlockStreetResDto
{
    public long Id { get; set; }
    public long BlockId { get; set; }
    public string? BlockName { get; set; }
    public string? Name { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
    public long TenantId { get; set; }
}
