/*
 * Defines one module in full, including JsonConfig and audit fields.
 */
namespace PribeVik.Application.Ten.Services.Modules.Dtos;

public class GetModuleResDto
{
    public long Id { get; set; }
    public string Code { get; set; } = null!;
    public string Name { get; set; } = null!;
    public string? Description { get; set; }
    public string? BaseUrl { get; set; }
    public string? Icon { get; set; }
    public string? Color { get; set; }
    public int SequenceNumber { get; set; }
    public bool IsActive { get; set; }
    public bool IsVisible { get; set; }
    /// <summary>
    /// JsonConfig is passed on as a raw string, and nothing in this type parses it.
    /// </summary>
    public string? JsonConfig { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
}
