/*
 * One block row for the block listing report: block fields, audit data and a StreetCount figure,
 * used as report data rather than the list result.
 */
namespace PribeVik.Application.Esm.Services.Blocks.Dtos;

public class BlockListingReportItemDto
{
    public long Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
    public int SortOrder { get; set; }
    public bool IsActive { get; set; }
    public int StreetCount { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
}
