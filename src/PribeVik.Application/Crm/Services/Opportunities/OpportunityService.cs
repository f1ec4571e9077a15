/*
 * Handles opportunity records: creating, reading one by id, listing with filters and paging,
 * editing, moving to another stage and deleting. Request DTOs are mapped by AutoMapper onto
 * Opportunity entities, which go to the repository, and entities are mapped back to response DTOs.
 * Reads go through TableNoTracking, and lead, pipeline and assigned-user names are built from the
 * loaded related rows. Each write method first loads the row by id and stops with a failed
 * Response if it is absent, so nothing is saved for a missing id. The injected dependencies are
 * the only state, and they are never reassigned after construction.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Crm.Services.Opportunities.Dtos;
using PribeVik.Domain.Entities.Crm;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Requests;
using PribeVik.Common.Models.Responses;
using PribeVik.Common.Extensions;

namespace PribeVik.Application.Crm.Services.Opportunities;

/// <summary>
/// Application service for opportunities; each method returns a Response with IsSuccess false and a
/// message for not-found or rule failures instead of throwing.
/// </summary>
public class OpportunityService : IOpportunityService
{
    /// <summary>
    /// Used by every method for reading and writing opportunities; the stage repository below is
    /// read only by MoveOpportunityStageAsync.
    /// </summary>
    private readonly IRepository<Opportunity> _opportunityRepository;
    private readonly IRepository<PipelineStage> _stageRepository;
    private readonly ILogger<OpportunityService> _logger;
    private readonly IMapper _mapper;

    /// <summary>
    /// Stores the injected dependencies without checking them, so a null dependency shows up only
    /// when a method first uses it.
    /// </summary>
    public OpportunityService(
        IRepository<Opportunity> opportunityRepository,
        IRepository<PipelineStage> stageRepository,
        ILogger<OpportunityService> logger,
        IMapper mapper)
    {
        _opportunityRepository = opportunityRepository;
        _stageRepository = stageRepository;
        _logger = logger;
        _mapper = mapper;
    }

    /// <summary>
    /// No validation or try/catch here, so any exception from mapping or Add reaches the caller
    /// instead of becoming a failed Response.
    /// </summary>
    public async Task<Response<CreateOpportunityResDto>> CreateOpportunityAsync(CreateOpportunityReqDto request)
    {
        _logger.LogInformation("CreateOpportunityAsync Method Running");
        // Id is assigned by the repository Add, so the ID logged and returned below is only known
        // after that call.
        var opportunity = _mapper.Map<Opportunity>(request);
        // Until this call completes, the mapped entity has no stored row, so the ID logged next is
        // not known.
        await _opportunityRepository.Add(opportunity);
        _logger.LogInformation($"{nameof(CreateOpportunityAsync)} Method Executed - Opportunity created with ID: {opportunity.Id}");

        return new Response<CreateOpportunityResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreateOpportunityResDto>(opportunity)
        };
    }

    /// <summary>
    /// Returns one opportunity with display names taken from its lead, pipeline, stage and assigned
    /// user; an unknown id gives a Not Found response with a null Result.
    /// </summary>
    public async Task<Response<GetOpportunityResDto>> GetOpportunityByIdAsync(long id)
    {
        _logger.LogInformation("GetOpportunityByIdAsync Method Running");
        // Related rows are loaded so the display names below can be filled; the mapper alone
        // leaves them unset.
        var opportunity = await _opportunityRepository.TableNoTracking
            .Include(o => o.Lead)
            .Include(o => o.Pipeline)
            .Include(o => o.PipelineStage)
            .Include(o => o.AssignedToUser)
            .FirstOrDefaultAsync(o => o.Id == id);

        if (opportunity is null)
        {
            return new Response<GetOpportunityResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        // The mapped DTO comes first; the name fields set below overwrite whatever the mapper put
        // there.
        var result = _mapper.Map<GetOpportunityResDto>(opportunity);
        // Trim removes the joining space when a name part is empty, e.g. first "Ana", last ""
        // gives "Ana".
        result.LeadName = opportunity.Lead != null 
            ? $"{opportunity.Lead.FirstName} {opportunity.Lead.LastName}".Trim() 
            : null;
        // Null-conditional access leaves these names null when the related row is missing, rather
        // than throwing.
        result.LeadEmail = opportunity.Lead?.Email;
        result.PipelineName = opportunity.Pipeline?.Name;
        result.PipelineStageName = opportunity.PipelineStage?.Name;
        // A user with neither first nor last name is shown by UserName.
        result.AssignedToUserName = opportunity.AssignedToUser != null && !string.IsNullOrWhiteSpace(opportunity.AssignedToUser.FirstName + opportunity.AssignedToUser.LastName)
            ? $"{opportunity.AssignedToUser.FirstName} {opportunity.AssignedToUser.LastName}".Trim()
            : opportunity.AssignedToUser?.UserName;

        return new Response<GetOpportunityResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    /// <summary>
    /// Builds one filtered query, counts it, then sorts, pages and projects it into list DTOs;
    /// PaginationInfo reports the filtered total alongside the returned page.
    /// </summary>
    public async Task<Response<ResponseListDto<GetOpportunityListResDto>>> GetOpportunitiesAsync(GetOpportunityListReqDto request)
    {
        _logger.LogInformation("GetOpportunitiesAsync Method Running");
        // Known columns map to themselves; any other non-null value passes through unchanged, and
        // null becomes "Id".
        request.SortBy = request.SortBy switch
        {
            "Name" => "Name",
            "Value" => "Value",
            "ExpectedCloseDate" => "ExpectedCloseDate",
            "Status" => "Status",
            "CreatedDate" => "CreatedDate",
            "LeadId" => "LeadId",
            "PipelineId" => "PipelineId",
            "PipelineStageId" => "PipelineStageId",
            _ => request.SortBy ?? "Id"
        };

        // Each WhereIf gets a condition that is true only when its request field is set. Keyword
        // matches the opportunity name, the lead's first name or the lead's email, but not the
        // lead's last name. Nothing reaches the database until CountAsync.
        var query = _opportunityRepository.TableNoTracking
            .Include(o => o.Lead)
            .Include(o => o.Pipeline)
            .Include(o => o.PipelineStage)
            .Include(o => o.AssignedToUser)
            .WhereIf(request.Id != null, o => o.Id == request.Id)
            .WhereIf(request.LeadId != null, o => o.LeadId == request.LeadId)
            .WhereIf(request.PipelineId != null, o => o.PipelineId == request.PipelineId)
            .WhereIf(request.PipelineStageId != null, o => o.PipelineStageId == request.PipelineStageId)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), o =>
                (o.Name != null && o.Name.Contains(request.Keyword!)) ||
                (o.Lead != null && o.Lead.FirstName != null && o.Lead.FirstName.Contains(request.Keyword!)) ||
                (o.Lead != null && o.Lead.Email != null && o.Lead.Email.Contains(request.Keyword!)))
            .WhereIf(!string.IsNullOrEmpty(request.Status), o => o.Status == request.Status)
            .WhereIf(request.AssignedToUserId != null, o => o.AssignedToUserId == request.AssignedToUserId)
            .WhereIf(request.ExpectedCloseFrom != null, o => o.ExpectedCloseDate >= request.ExpectedCloseFrom)
            .WhereIf(request.ExpectedCloseTo != null, o => o.ExpectedCloseDate <= request.ExpectedCloseTo);

        // Counted before sorting and paging so the total covers every filtered row, not just one
        // page.
        var totalCount = await query.CountAsync();
        
        // SortOrder false sorts descending per the flag passed; null or true takes the other
        // direction.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, request.SortOrder == false);
        
        // The Select builds DTOs inside the query, so the name rules are written again here in a
        // form EF Core can translate. They match GetOpportunityByIdAsync: first "Ana" and last
        // "Lee" give "Ana Lee", and a user with both names empty falls back to UserName. Change
        // both places together.
        var opportunities = await query
            .PageBy(request.PageNumber, request.PageSize)
            .Select(o => new GetOpportunityListResDto
            {
                Id = o.Id,
                LeadId = o.LeadId,
                LeadName = o.Lead != null ? (o.Lead.FirstName + " " + o.Lead.LastName).Trim() : null,
                LeadEmail = o.Lead != null ? o.Lead.Email : null,
                PipelineId = o.PipelineId,
                PipelineName = o.Pipeline != null ? o.Pipeline.Name : null,
                PipelineStageId = o.PipelineStageId,
                PipelineStageName = o.PipelineStage != null ? o.PipelineStage.Name : null,
                Name = o.Name,
                Value = o.Value,
                ExpectedCloseDate = o.ExpectedCloseDate,
                ActualCloseDate = o.ActualCloseDate,
                Status = o.Status,
                AssignedToUserId = o.AssignedToUserId,
                AssignedToUserName = o.AssignedToUser != null && !string.IsNullOrWhiteSpace(o.AssignedToUser.FirstName + o.AssignedToUser.LastName)
                    ? (o.AssignedToUser.FirstName + " " + o.AssignedToUser.LastName).Trim() 
                    : o.AssignedToUser != null ? o.AssignedToUser.UserName : null,
                IsActive = o.IsActive,
                CreatedDate = o.CreatedDate,
                CreatedBy = o.CreatedBy,
                ModifiedDate = o.ModifiedDate,
                ModifiedBy = o.ModifiedBy
            })
            .ToListAsync();

        // PaginationInfo gets the requested page number and size and the totalCount from before
        // paging, so callers see the full match count alongside a single page of Items.
        return new Response<ResponseListDto<GetOpportunityListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = new ResponseListDto<GetOpportunityListResDto>
            {
                Items = opportunities,
                PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount,
                    request.PageSize, "")
            }
        };
    }

    /// <summary>
    /// Returns Result false for an unknown id and true after saving; the bool always matches
    /// IsSuccess.
    /// </summary>
    public async Task<Response<bool>> UpdateOpportunityAsync(long id, UpdateOpportunityReqDto request)
    {
        _logger.LogInformation("UpdateOpportunityAsync Method Running");
        // Loaded untracked, so Update must attach the entity; Map overwrites only the fields in
        // UpdateOpportunityReqDto.
        var opportunity = await _opportunityRepository.TableNoTracking.FirstOrDefaultAsync(o => o.Id == id);
        
        if (opportunity is null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // This overload maps into the existing instance, so the loaded entity is changed in place
        // and its Id from the lookup above is kept for Update.
        _mapper.Map(request, opportunity);
        // The entity came from a no-tracking query, so this Update call is the only place the
        // mapped changes are handed back for saving.
        await _opportunityRepository.Update(opportunity);
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Changes only the stage; the target stage must exist and belong to the opportunity's current
    /// pipeline.
    /// </summary>
    public async Task<Response<bool>> MoveOpportunityStageAsync(long id, MoveOpportunityStageReqDto request)
    {
        // Checks run in order (opportunity exists, stage exists, same pipeline), and each failure
        // returns its own message before anything is saved.
        _logger.LogInformation("MoveOpportunityStageAsync Method Running");
        var opportunity = await _opportunityRepository.TableNoTracking.FirstOrDefaultAsync(o => o.Id == id);
        if (opportunity is null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // The stage is found by the requested id alone; whether it belongs to this opportunity's
        // pipeline is checked next.
        var stage = await _stageRepository.TableNoTracking
            .FirstOrDefaultAsync(s => s.Id == request.PipelineStageId);
        if (stage is null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Pipeline stage not found.",
                Result = false
            };
        }
        // Rejects moves across pipelines, keeping PipelineStageId consistent with PipelineId.
        if (stage.PipelineId != opportunity.PipelineId)
        {
            // Example: an opportunity in pipeline 3 asked to move to a stage whose PipelineId is 5
            // ends here, and the opportunity is left unchanged.
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Stage must belong to the same pipeline.",
                Result = false
            };
        }

        // Only the stage id changes. PipelineId stays the same, and the check above guarantees the
        // new stage belongs to that pipeline.
        opportunity.PipelineStageId = request.PipelineStageId;
        await _opportunityRepository.Update(opportunity);
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Returns Result false with Not Found for an unknown id, and true after the repository Delete
    /// call completes.
    /// </summary>
    public async Task<Response<bool>> DeleteOpportunityAsync(long id)
    {
        _logger.LogInformation("DeleteOpportunityAsync Method Running");
        // The existence check means an unknown id returns a failed Response and never reaches
        // Delete.
        var opportunity = await _opportunityRepository.TableNoTracking.FirstOrDefaultAsync(o => o.Id == id);
        if (opportunity is null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Deletion goes through the repository, which decides whether the row is removed or
        // flagged.
        await _opportunityRepository.Delete(opportunity);
        // Success is reported as soon as Delete returns, with no further read to confirm the
        // outcome.
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
    }
}
