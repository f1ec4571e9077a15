/*
 * Adds the owning PipelineId to the stage fields inherited from the update DTO.
 */
namespace PribeVik.Application.Crm.Services.PipelineStages.Dtos;

public class CreatePipelineStageReqDto : UpdatePipelineStageReqDto
{
    public long PipelineId { get; set; }
}
