/*
 * Creates, fetches by id, lists, updates and deletes pipelines through an injected repository, and
 * wraps every result in a Response that carries IsSuccess and a message. AutoMapper turns request
 * DTOs into Pipeline entities and entities into response DTOs, while the list path projects its
 * columns directly in the query. Fetch, update and delete look the row up without tracking. When
 * no row has the id, they return IsSuccess false with "Not Found" rather than throwing, so callers
 * must check IsSuccess.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Leads.Dtos;
using PribeVik.Application.Crm.Services.Pipelines.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Requests;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Crm.Services.Pipelines;

public class PipelineService : IPipelineService
{
    private readonly IRepository<Pipeline> _pipelineRepository;
    private readonly ILogger<PipelineService> _logger;
    private readonly IMapper _mapper;

    public PipelineService(
        IRepository<Pipeline> pipelineRepository,
        ILogger<PipelineService> logger,
        IMapper mapper)
    {
        _pipelineRepository = pipelineRepository;
        _logger = logger;
        _mapper = mapper;
    }

    public async Task<Response<CreatePipelineResDto>> CreatePipelineAsync(CreatePipelineReqDto request)
    {
        _logger.LogInformation("CreatePipelineAsync Method Running");
        var pipeline = _mapper.Map<Pipeline>(request);
        // The Id logged and returned below is read only after Add completes, so it reflects
        // whatever the repository has set on the entity by then.
        await _pipelineRepository.Add(pipeline);
        _logger.LogInformation("{MethodName} {ExecutedMessage} - Pipeline created with ID: {PipelineId}", nameof(CreatePipelineAsync), "Method Executed", pipeline.Id);
        return new Response<CreatePipelineResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreatePipelineResDto>(pipeline)
        };
    }

    public async Task<Response<GetPipelineResDto?>> GetPipelineByIdAsync(long id)
    {
        _logger.LogInformation("GetPipelineByIdAsync Method Running");
        var pipeline = await _pipelineRepository.TableNoTracking
            .FirstOrDefaultAsync(p => p.Id == id);
        if (pipeline is null)
        {
            return new Response<GetPipelineResDto?>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null,
            };
        }
        else
        {
            return new Response<GetPipelineResDto?>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = _mapper.Map<GetPipelineResDto>(pipeline),
            };
        }
    }

    public async Task<Response<ResponseListDto<GetPipelineListResDto?>>> GetPipelinesAsync(GetPipelineListReqDto request)
    {
        _logger.LogInformation("GetPipelinesAsync Method Running");
        // Each known name maps to the identical property name. Any other non-null value passes
        // through unchanged, and null becomes SortOrder. For example, null becomes "SortOrder" and
        // "Foo" stays "Foo", so after this step SortBy is empty only if the caller sent an empty
        // string.
        request.SortBy = request.SortBy switch
        {
            "Name" => nameof(Pipeline.Name),
            "SortOrder" => nameof(Pipeline.SortOrder),
            "CreatedDate" => nameof(Pipeline.CreatedDate),
            "IsActive" => nameof(Pipeline.IsActive),
            _ => request.SortBy ?? nameof(Pipeline.SortOrder),
        };
        // Each WhereIf adds its filter only when its condition holds. A keyword matches when it is
        // a substring of Name or Description, and rows whose column is null are skipped for that
        // column.
        var query = _pipelineRepository.TableNoTracking
            .WhereIf(request.Id.HasValue, p => p.Id == request.Id)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), p => (p.Name != null && p.Name.Contains(request.Keyword!)) ||
                                                                 (p.Description != null && p.Description.Contains(request.Keyword!)))
            .WhereIf(request.IsActive.HasValue, p => p.IsActive == request.IsActive!.Value);
        // The count is taken before ordering and paging, so it is the total number of matching
        // rows rather than the size of one page, and it feeds the pagination info below.
        var count = await query.CountAsync();
        // SortBy is passed as a property name string, and the direction argument is the negation
        // of request.SortOrder.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);
        // The page is cut after ordering, and the Select runs inside the query, so only the listed
        // columns are read.
        var pipelines = await query
            .PageBy(request.PageNumber, request.PageSize)
            .Select(p => new GetPipelineListResDto
            {
                Id = p.Id,
                Name = p.Name,
                Description = p.Description,
                SortOrder = p.SortOrder,
                IsActive = p.IsActive,
                CreatedDate = p.CreatedDate,
                CreatedBy = p.CreatedBy,
                ModifiedDate = p.ModifiedDate,
                ModifiedBy = p.ModifiedBy
            })
            .ToListAsync();

        return new Response<ResponseListDto<GetPipelineListResDto?>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = new ResponseListDto<GetPipelineListResDto?>
            {
                Items = pipelines,
                PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, count, request.PageSize)
            },
        };
    }

    public async Task<Response<bool>> UpdatePipelineAsync(long id, UpdatePipelineReqDto request)
    {
        _logger.LogInformation("UpdatePipelineAsync Method Running");
        var pipeline = await _pipelineRepository.TableNoTracking
            .FirstOrDefaultAsync(p => p.Id == id);
        if (pipeline is null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }
        // Mapping into the existing entity copies the request's fields onto the loaded row, so
        // members the mapping does not set keep their stored values. The entity was loaded without
        // tracking, so Update is what persists it.
        _mapper.Map(request, pipeline);
        await _pipelineRepository.Update(pipeline);
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    public async Task<Response<bool>> DeletePipelineAsync(long id)
    {
        _logger.LogInformation("DeletePipelineAsync Method Running");
        var pipeline = await _pipelineRepository.TableNoTracking.FirstOrDefaultAsync(p => p.Id == id);
        if (pipeline is null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }
        // Delete runs only after the lookup confirms the row exists, so a missing id yields Not
        // Found instead of a repository call.
        await _pipelineRepository.Delete(pipeline);
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
    }
}
