/*
 * Creates, reads, lists, updates and deletes pipeline stages through a single repository, using
 * the mapper to convert between request/response DTOs and the PipelineStage entity. Each method
 * logs when it starts. Lookups by id return a response with IsSuccess false and the message "Not
 * Found" when no row matches, instead of throwing. Reads go through the untracked table view. The
 * list query filters, counts, sorts, pages and then projects, in that order. Update and delete
 * load the stage by id before passing it to the repository.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.PipelineStages.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Crm.Services.PipelineStages;
/// <summary>
/// Dependencies arrive through the primary constructor and are copied into readonly fields that
/// every method uses.
/// </summary>
public class PipelineStageService(IRepository<PipelineStage> stageRepository, ILogger<PipelineStageService> logger, IMapper mapper) : IPipelineStageService
{
    private readonly IRepository<PipelineStage> _stageRepository = stageRepository;
    private readonly ILogger<PipelineStageService> _logger = logger;
    private readonly IMapper _mapper = mapper;

    public async Task<Response<CreatePipelineStageResDto>> CreatePipelineStageAsync(CreatePipelineStageReqDto request)
    {
        _logger.LogInformation("CreatePipelineStageAsync Method Running");

        // The new entity is built only from the request. Its Id is read after Add, so the log line
        // and the returned DTO both show whatever value Add left on the entity.
        var stage = _mapper.Map<PipelineStage>(request);
        await _stageRepository.Add(stage);

        _logger.LogInformation($"{nameof(CreatePipelineStageAsync)} {ApplicationConstants.METHOD_EXECUTED} - Stage created with ID: {stage.Id}");

        return new Response<CreatePipelineStageResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreatePipelineStageResDto>(stage)
        };
    }

    public async Task<Response<GetPipelineStageResDto>> GetPipelineStageByIdAsync(long id)
    {
        _logger.LogInformation("GetPipelineStageByIdAsync Method Running");

        // Pipeline is included so its name can be copied into the result. The read is untracked
        // because nothing is saved.
        var pipelineStage = await _stageRepository.TableNoTracking
            .Include(s => s.Pipeline)
            .FirstOrDefaultAsync(s => s.Id == id);

        if (pipelineStage is null)
        {
            return new Response<GetPipelineStageResDto>() { IsSuccess = false, Message = "Not Found", Result = null };
        }

        var result = _mapper.Map<GetPipelineStageResDto>(pipelineStage);
        // PipelineName is filled in by hand after mapping, and it stays null when the stage has no
        // loaded pipeline.
        result.PipelineName = pipelineStage.Pipeline?.Name;

        return new Response<GetPipelineStageResDto>()
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    public async Task<Response<ResponseListDto<GetPipelineStageListResDto>>> GetPipelineStagesAsync(GetPipelineStageListReqDto request)
    {
        _logger.LogInformation("GetPipelineStagesAsync Method Running");

        // The five known column names map to entity property names, and any other non-null value
        // passes through unchanged. A null SortBy becomes the default. For example, null gives
        // "SortOrder", "Name" gives "Name" and "Foo" stays "Foo".
        request.SortBy = request.SortBy switch
        {
            "Name" => nameof(PipelineStage.Name),
            "SortOrder" => nameof(PipelineStage.SortOrder),
            "PipelineId" => nameof(PipelineStage.PipelineId),
            "CreatedDate" => nameof(PipelineStage.CreatedDate),
            "IsActive" => nameof(PipelineStage.IsActive),
            _ => request.SortBy ?? nameof(PipelineStage.SortOrder)
        };

        // Each filter is paired with a condition on its request field. The keyword filter checks
        // Name for null before calling Contains, so stages without a name are excluded rather than
        // causing an error.
        var query = _stageRepository.TableNoTracking
            .Include(s => s.Pipeline)
            .WhereIf(request.Id.HasValue, s => s.Id == request.Id)
            .WhereIf(request.PipelineId.HasValue, s => s.PipelineId == request.PipelineId.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), s => s.Name != null && s.Name.Contains(request.Keyword!))
            .WhereIf(request.IsActive.HasValue, s => s.IsActive == request.IsActive!.Value);

        // The count is taken before ordering and paging, so the total covers every matching stage
        // and not just the returned page.
        var totalCount = await query.CountAsync();

        // After the switch above, SortBy can't be null, so the null-forgiving operator only
        // satisfies the compiler. The direction argument is the negation of the request's
        // SortOrder flag.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

        // Projection happens inside the query, so only the listed columns are read, and
        // PipelineName comes from the included pipeline behind a null check.
        var entities = await query
            .PageBy(request.PageNumber, request.PageSize)
            .Select(s => new GetPipelineStageListResDto
            {
                Id = s.Id,
                PipelineId = s.PipelineId,
                PipelineName = s.Pipeline != null ? s.Pipeline.Name : null,
                Name = s.Name,
                SortOrder = s.SortOrder,
                Color = s.Color,
                IsActive = s.IsActive,
                CreatedDate = s.CreatedDate,
                CreatedBy = s.CreatedBy,
                ModifiedDate = s.ModifiedDate,
                ModifiedBy = s.ModifiedBy
            })
            .ToListAsync();

        // The pagination info pairs the request's page number and size with the total counted
        // before paging.
        return new Response<ResponseListDto<GetPipelineStageListResDto>>()
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = new ResponseListDto<GetPipelineStageListResDto>()
            {
                Items = entities,
                PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "")
            }
        };
    }

    public async Task<Response<bool>> UpdatePipelineStageAsync(long id, UpdatePipelineStageReqDto request)
    {
        _logger.LogInformation("UpdatePipelineStageAsync Method Running");

        // The stage is loaded untracked, the request fields are mapped onto that same instance,
        // and the modified object goes to the repository's Update. A missing id returns Not Found
        // and updates nothing.
        var pipelineStage = await _stageRepository.TableNoTracking.FirstOrDefaultAsync(s => s.Id == id);
        if (pipelineStage is null)
        {
            return new Response<bool>() { IsSuccess = false, Message = "Not Found", Result = false };
        }

        _mapper.Map(request, pipelineStage);
        await _stageRepository.Update(pipelineStage);

        return new Response<bool>() { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    public async Task<Response<bool>> DeletePipelineStageAsync(long id)
    {
        _logger.LogInformation("DeletePipelineStageAsync Method Running");

        // Loading the stage first lets a missing id return Not Found instead of ever reaching the
        // repository's Delete.
        var pipelineStage = await _stageRepository.TableNoTracking.FirstOrDefaultAsync(s => s.Id == id);
        if (pipelineStage is null)
        {
            return new Response<bool>() { IsSuccess = false, Message = "Not Found", Result = false };
        }

        await _stageRepository.Delete(pipelineStage);

        return new Response<bool>() { IsSuccess = true, Message = "Deleted Successfully", Result = true };
    }
}
