/*
 * Creates, reads, lists, reports on, updates and deletes premium rules through a generic
 * repository, using AutoMapper to convert between the DTOs and the PremiumRule entity. Each method
 * wraps its outcome in a Response with IsSuccess, Message and Result. An unknown id is reported as
 * IsSuccess false with "Not Found" rather than by throwing. Update and delete load the row
 * untracked and pass that same instance to the repository. The report reuses the list query as one
 * large page and hands its rows to the report renderer.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Esm.Services.PremiumRules;

public class PremiumRuleService : IPremiumRuleService
{
    private readonly IRepository<PremiumRule> _premiumRuleRepository;
    private readonly ILogger<PremiumRuleService> _logger;
    private readonly IMapper _mapper;
    /// <summary>
    /// Used only by DownloadPremiumRuleReportAsync to turn list rows into a file.
    /// </summary>
    private readonly IReportRenderer _reportRenderer;

    public PremiumRuleService(IRepository<PremiumRule> premiumRuleRepository, ILogger<PremiumRuleService> logger, IMapper mapper, IReportRenderer reportRenderer)
    {
        _premiumRuleRepository = premiumRuleRepository;
        _logger = logger;
        _mapper = mapper;
        _reportRenderer = reportRenderer;
    }

    /// <summary>
    /// Maps the request to a new entity, stores it, and then maps that same entity back, so the
    /// returned Id and CreatedDate are whatever the entity holds after Add returns.
    /// </summary>
    public async Task<Response<CreatePremiumRuleResDto>> CreatePremiumRuleAsync(CreatePremiumRuleReqDto request)
    {
        var resModel = new Response<CreatePremiumRuleResDto>();
        _logger.LogInformation($"{nameof(CreatePremiumRuleAsync)} Method Running");

        var premiumRule = _mapper.Map<PremiumRule>(request);

        await _premiumRuleRepository.Add(premiumRule);

        _logger.LogInformation($"{nameof(CreatePremiumRuleAsync)} {ApplicationConstants.METHOD_EXECUTED} - Premium rule created with ID: {premiumRule.Id}");

        // Success is set without any check once Add completes; a failing Add surfaces as an
        // exception from this method.
        resModel.IsSuccess = true;
        resModel.Message = "Created Successfully";
        resModel.Result = _mapper.Map<CreatePremiumRuleResDto>(premiumRule);
        return resModel;
    }

    public async Task<Response<GetPremiumRuleResDto>> GetPremiumRuleByIdAsync(long id)
    {
        var resModel = new Response<GetPremiumRuleResDto>();
        _logger.LogInformation($"{nameof(GetPremiumRuleByIdAsync)} Method Running");

        // Loads the mode, feature type and plot use type together with the rule so their names can
        // be filled in below.
        var premiumRule = await _premiumRuleRepository.TableNoTracking
            .Include(p => p.PremiumMode)
            .Include(p => p.FeatureType)
            .Include(p => p.AppliesToPlotUseType)
            .FirstOrDefaultAsync(p => p.Id == id);

        // An unknown id yields IsSuccess false, "Not Found" and a null Result.
        if (premiumRule is null)
        {
            resModel.IsSuccess = false;
            resModel.Message = "Not Found";
            resModel.Result = null;
            return resModel;
        }

        var resData = _mapper.Map<GetPremiumRuleResDto>(premiumRule);
        // Names are copied from the loaded navigations after mapping; a rule with no plot use
        // type, for example, gets a null AppliesToPlotUseTypeName.
        resData.PremiumModeName = premiumRule.PremiumMode?.Name;
        resData.FeatureTypeName = premiumRule.FeatureType?.Name;
        resData.AppliesToPlotUseTypeName = premiumRule.AppliesToPlotUseType?.Name;

        resModel.IsSuccess = true;
        resModel.Message = "Fectched Successfully";
        resModel.Result = resData;
        return resModel;
    }

    public async Task<Response<ResponseListDto<GetPremiumRuleListResDto>>> GetPremiumRulesAsync(GetPremiumRuleListReqDto request)
    {
        var resModel = new Response<ResponseListDto<GetPremiumRuleListResDto>>();
        _logger.LogInformation($"{nameof(GetPremiumRulesAsync)} Method Running");

        // Normalizes the sort key: "CreatedAt" and "CreatedDate" both become "CreatedDate", null
        // becomes "Id", and any other value, including an unknown name, passes through unchanged.
        request.SortBy = request.SortBy switch
        {
            "Value" => nameof(GetPremiumRuleListResDto.Value),
            "CreatedDate" => nameof(GetPremiumRuleListResDto.CreatedDate),
            "CreatedAt" => nameof(GetPremiumRuleListResDto.CreatedDate),
            "IsActive" => nameof(GetPremiumRuleListResDto.IsActive),
            _ => request.SortBy ?? nameof(GetPremiumRuleListResDto.Id)
        };

        var result = new ResponseListDto<GetPremiumRuleListResDto>();
        // Each filter is tied to its HasValue flag, so a request with no filters lists every rule.
        // The date bounds use >= and <=, so a CreatedTo with a zero time part keeps only rows
        // created up to that exact instant, not the rest of that day.
        var query = _premiumRuleRepository.TableNoTracking
            .Include(p => p.PremiumMode)
            .Include(p => p.FeatureType)
            .Include(p => p.AppliesToPlotUseType)
            .WhereIf(request.Id.HasValue, p => p.Id == request.Id)          
            .WhereIf(request.IsActive.HasValue, p => p.IsActive == request.IsActive!.Value)
            .WhereIf(request.PremiumModeId.HasValue, p => p.PremiumModeId == request.PremiumModeId!.Value)
            .WhereIf(request.FeatureTypeId.HasValue, p => p.FeatureTypeId == request.FeatureTypeId!.Value)
            .WhereIf(request.AppliesToPlotUseTypeId.HasValue, p => p.AppliesToPlotUseTypeId == request.AppliesToPlotUseTypeId!.Value)
            .WhereIf(request.CreatedFrom.HasValue, p => p.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo.HasValue, p => p.CreatedDate <= request.CreatedTo!.Value);

        // Counting before ordering and paging makes the total cover every match, not just the
        // returned page.
        var totalCount = await query.CountAsync();

        // Only an empty SortBy skips ordering, because a null one became "Id" above; the direction
        // argument is the negation of SortOrder.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder);

        // Projects straight to the DTO inside the query; the null checks give a null name for any
        // rule whose related record is absent.
        var resData = await query
            .PageBy(request.PageNumber, request.PageSize)
            .Select(p => new GetPremiumRuleListResDto
            {
                Id = p.Id,
                Value = p.Value,
                AppliesToPlotUseTypeId = p.AppliesToPlotUseTypeId,
                AppliesToPlotUseTypeName = p.AppliesToPlotUseType != null ? p.AppliesToPlotUseType.Name : null,
                IsActive = p.IsActive,
                PremiumModeId = p.PremiumModeId,
                PremiumModeName = p.PremiumMode != null ? p.PremiumMode.Name : null,
                FeatureTypeId = p.FeatureTypeId,
                FeatureTypeName = p.FeatureType != null ? p.FeatureType.Name : null,
                CreatedDate = p.CreatedDate,
                CreatedBy = p.CreatedBy,
                ModifiedDate = p.ModifiedDate,
                ModifiedBy = p.ModifiedBy
            })
            .ToListAsync();

        result.Items = resData;
        result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, $"");

        _logger.LogInformation($"{nameof(GetPremiumRulesAsync)} Method Executed");

        resModel.IsSuccess = true;
        resModel.Message = "Fectched Successfully";
        resModel.Result = result;
        return resModel;
    }
    
    public async Task<Response<byte[]>> DownloadPremiumRuleReportAsync(PremiumRuleReportRequestDto request)
    {
        _logger.LogInformation($"{nameof(DownloadPremiumRuleReportAsync)} Method Running");

        // Runs the list query as page 1 with size 50000, so at most that many rows reach the
        // report; no Id filter is passed, and the missing sort key falls back to "Id".
        var listResponse = await GetPremiumRulesAsync(new GetPremiumRuleListReqDto
        {
            PageNumber = 1,
            PageSize = 50000,
            IsActive = request.IsActive,
            PremiumModeId = request.PremiumModeId,
            FeatureTypeId = request.FeatureTypeId,
            AppliesToPlotUseTypeId = request.AppliesToPlotUseTypeId,
            CreatedFrom = request.CreatedFrom,
            CreatedTo = request.CreatedTo
        });

        // GetPremiumRulesAsync always sets Result, so Items is read without a null check.
        var rows = listResponse.Result.Items;
        // A null Format falls back to "pdf", and the value is trimmed and upper-cased; for
        // example, " xlsx " reaches the renderer as "XLSX".
        var outputFileFormatUpper = (request.Format ?? "pdf").Trim().ToUpperInvariant();

        var outputBytes = _reportRenderer.RenderReport(
            reportFileName: "Esm/PremiumRuleListing.rdlc",
            dataSourceName: "PremiumRuleListing",
            data: rows,
            format: outputFileFormatUpper);

        _logger.LogInformation($"{nameof(DownloadPremiumRuleReportAsync)} Method Executed");

        return new Response<byte[]>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = outputBytes
        };
    }
    /// <summary>
    /// Overwrites an existing rule from the request; an unknown id returns Result false with "Not
    /// Found".
    /// </summary>
    public async Task<Response<bool>> UpdatePremiumRuleAsync(long id, UpdatePremiumRuleReqDto request)
    {
        var resModel = new Response<bool>();
        _logger.LogInformation($"{nameof(UpdatePremiumRuleAsync)} Method Running");
               
        var premiumRule = await _premiumRuleRepository.TableNoTracking.FirstOrDefaultAsync(p => p.Id == id);

        if (premiumRule is null)
        {
            resModel.IsSuccess = false;
            resModel.Message = "Not Found";
            resModel.Result = false;
            return resModel;
        }

        // Copies the request onto the untracked entity in place, as configured by the AutoMapper
        // profile, before that instance goes to Update.
        _mapper.Map(request, premiumRule);
        await _premiumRuleRepository.Update(premiumRule!);

        _logger.LogInformation($"{nameof(UpdatePremiumRuleAsync)} Method Executed");
        resModel.IsSuccess = true;
        resModel.Message = "Updated Successfully";
        resModel.Result = true;
        return resModel;
    }

    /// <summary>
    /// Removes a rule by id; an unknown id returns Result false with "Not Found", and nothing is
    /// deleted.
    /// </summary>
    public async Task<Response<bool>> DeletePremiumRuleAsync(long id)
    {
        var resModel = new Response<bool>();
        _logger.LogInformation($"{nameof(DeletePremiumRuleAsync)} Method Running");

        // As in update, the row is loaded untracked, and that instance is what Delete receives.
        var premiumRule = await _premiumRuleRepository.TableNoTracking.FirstOrDefaultAsync(p => p.Id == id);

        if (premiumRule is null)
        {
            resModel.IsSuccess = false;
            resModel.Message = "Not Found";
            resModel.Result = false;
            return resModel;
        }

        await _premiumRuleRepository.Delete(premiumRule!);

        _logger.LogInformation($"{nameof(DeletePremiumRuleAsync)} Method Executed");

        resModel.IsSuccess = true;
        resModel.Message = "Deleted Successfully";
        resModel.Result = true;
        return resModel;
    }
}
