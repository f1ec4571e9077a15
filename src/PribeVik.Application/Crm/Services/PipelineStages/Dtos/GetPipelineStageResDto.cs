/*
 * Single pipeline stage result, carrying exactly the fields of the list row.
 */
namespace PribeVik.Application.Crm.Services.PipelineStages.Dtos;

public class GetPipelineStageResDto : GetPipelineStageListResDto
{
}
