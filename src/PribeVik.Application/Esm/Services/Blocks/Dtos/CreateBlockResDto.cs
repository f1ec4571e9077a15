/*
 * Returns the created block: Id, code, name, sort order, active flag and creation time.
 */
namespace PribeVik.Application.Esm.Services.Blocks.Dtos;

public class CreateBlockResDto
{
    public long Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public int SortOrder { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
