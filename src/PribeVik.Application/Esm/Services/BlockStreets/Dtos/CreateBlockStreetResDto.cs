/*
 * Returns the created street with its Id, parent BlockId, name, active flag and creation time.
 */
namespace PribeVik.Application.Esm.Services.BlockStreets.Dtos;

public class CreateBlockStreetResDto
{
    public long Id { get; set; }
    public long BlockId { get; set; }
    public string? Name { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
