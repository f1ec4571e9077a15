/*
 * Holds the optional id, pipeline, keyword and active-state filters, plus the inherited paging and
 * sorting fields, for listing pipeline stages.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Crm.Services.PipelineStages.Dtos;
public class GetPipelineStageListReqDto : PageSortDto
{
    public long? Id { get; set; }

    public long? PipelineId { get; set; }

    public string? Keyword { get; set; }

    public bool? IsActive { get; set; }
}
