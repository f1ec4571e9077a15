/*
 * Query for a paged, sorted plot file list. The base type supplies paging and sorting, and each
 * nullable filter here can be left unset.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class GetPlotFileListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public long? StatusId { get; set; }
    public long? PlotSizeId { get; set; }
    public long? PlotUseTypeId { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }

    /// <summary>
    /// Not nullable, so it is false when omitted.
    /// </summary>
    public bool OnlyAllocatedToCurrentUser { get; set; }
}
