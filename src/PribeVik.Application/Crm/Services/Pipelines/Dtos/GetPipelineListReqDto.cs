/*
 * Paged, sortable pipeline list request, where each null filter field leaves that filter off.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Crm.Services.Pipelines.Dtos;

public class GetPipelineListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
}
