/*
 * Single pipeline result, with exactly the fields of the list row.
 */
namespace PribeVik.Application.Crm.Services.Pipelines.Dtos;

public class GetPipelineResDto : GetPipelineListResDto
{
}
