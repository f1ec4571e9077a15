/*
 * Creates, reads, lists, updates and deletes land records through one repository, with AutoMapper
 * doing every conversion between entities and DTOs. Reads use no-tracking queries. Update and
 * delete load the row first, so a missing Id ends in Not Found before any write. The list method
 * filters, counts, sorts and pages in that order. It then maps the page in memory, so the mapping
 * profile can parse each row's stored verification JSON.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.Lands;

/// <summary>
/// Land records with their registry details; failures come back as IsSuccess = false.
/// </summary>
public class LandService : ILandService
{
    private readonly IRepository<Land> _landRepository;
    private readonly ILogger<LandService> _logger;
    private readonly IMapper _mapper;

    public LandService(IRepository<Land> landRepository, ILogger<LandService> logger, IMapper mapper)
    {
        _landRepository = landRepository;
        _logger = logger;
        _mapper = mapper;
    }

    /// <summary>
    /// Maps the request straight onto a new entity and adds it. Nothing here checks for duplicates,
    /// so identical requests create separate rows.
    /// </summary>
    public async Task<Response<CreateLandResDto>> CreateLandAsync(CreateLandReqDto request)
    {
        _logger.LogInformation($"{nameof(CreateLandAsync)} Method Running");

        var land = _mapper.Map<Land>(request);
        // Add is awaited before the log line and the response, so both read the entity as Add left
        // it.
        await _landRepository.Add(land);

        _logger.LogInformation($"{nameof(CreateLandAsync)} Method Executed - Land created with ID: {land.Id}");
        return new Response<CreateLandResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreateLandResDto>(land)
        };
    }

    /// <summary>
    /// Mapping the full entity makes the profile parse VerificationDataJson, so malformed stored
    /// JSON throws from this call rather than returning Not Found.
    /// </summary>
    public async Task<Response<GetLandResponseDto>> GetLandByIdAsync(long id)
    {
        _logger.LogInformation($"{nameof(GetLandByIdAsync)} Method Running");

        var land = await _landRepository.TableNoTracking.FirstOrDefaultAsync(l => l.Id == id);
        if (land is null)
        {
            return new Response<GetLandResponseDto> { IsSuccess = false, Message = "Not Found", Result = null };
        }

        return new Response<GetLandResponseDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = _mapper.Map<GetLandResponseDto>(land)
        };
    }

    public async Task<Response<ResponseListDto<GetLandListResponseDto>>> GetLandsAsync(GetLandListRequestDto request)
    {
        _logger.LogInformation($"{nameof(GetLandsAsync)} Method Running");

        // Only "CreatedAt" is translated, to CreatedDate. Any other value passes through as given,
        // for example "Name" stays "Name", and null falls back to Id. The change is written back
        // onto the request.
        request.SortBy = request.SortBy switch
        {
            "CreatedAt" => nameof(Land.CreatedDate),
            _ => request.SortBy ?? nameof(Land.Id)
        };

        // Each WhereIf adds its condition only when that filter has a value, so an empty request
        // matches every row. Keyword matches within Name, URL or ApplicantName, and any one is
        // enough. Most text filters are substring matches, but TerritoryCode, Year, IntiqalNo,
        // Nic, IntiqalCreatedDate and ChallanTotalRaqba must match exactly. Decision-date, price
        // and scrape-time bounds are inclusive. For example, EvaluationPriceMin 100 with
        // EvaluationPriceMax 200 keeps rows priced exactly 100 or 200.
        var query = _landRepository.TableNoTracking
            .WhereIf(request.Id.HasValue, l => l.Id == request.Id!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), l =>
                (l.Name != null && l.Name.Contains(request.Keyword!)) ||
                (l.URL != null && l.URL.Contains(request.Keyword!)) ||
                (l.ApplicantName != null && l.ApplicantName.Contains(request.Keyword!)))
            .WhereIf(request.IsActive.HasValue, l => l.IsActive == request.IsActive!.Value)
            .WhereIf(request.CreatedFrom.HasValue, l => l.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo.HasValue, l => l.CreatedDate <= request.CreatedTo!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Name), l => l.Name != null && l.Name.Contains(request.Name!))
            .WhereIf(!string.IsNullOrEmpty(request.URL), l => l.URL != null && l.URL.Contains(request.URL!))
            .WhereIf(!string.IsNullOrEmpty(request.DistrictName), l => l.DistrictName != null && l.DistrictName.Contains(request.DistrictName!))
            .WhereIf(!string.IsNullOrEmpty(request.TehsilName), l => l.TehsilName != null && l.TehsilName.Contains(request.TehsilName!))
            .WhereIf(!string.IsNullOrEmpty(request.MauzaName), l => l.MauzaName != null && l.MauzaName.Contains(request.MauzaName!))
            .WhereIf(request.MauzaId.HasValue, l => l.MauzaId == request.MauzaId)
            .WhereIf(!string.IsNullOrEmpty(request.TerritoryCode), l => l.TerritoryCode == request.TerritoryCode)
            .WhereIf(!string.IsNullOrEmpty(request.Year), l => l.Year == request.Year)
            .WhereIf(!string.IsNullOrEmpty(request.IntiqalTypeName), l => l.IntiqalTypeName != null && l.IntiqalTypeName.Contains(request.IntiqalTypeName!))
            .WhereIf(request.IntiqalId.HasValue, l => l.IntiqalId == request.IntiqalId)
            .WhereIf(!string.IsNullOrEmpty(request.IntiqalNo), l => l.IntiqalNo == request.IntiqalNo)
            .WhereIf(request.TotalFee.HasValue, l => l.TotalFee == request.TotalFee)
            .WhereIf(!string.IsNullOrEmpty(request.SelectedArea), l => l.SelectedArea != null && l.SelectedArea.Contains(request.SelectedArea!))
            .WhereIf(!string.IsNullOrEmpty(request.SelectedAreaInUrdu), l => l.SelectedAreaInUrdu != null && l.SelectedAreaInUrdu.Contains(request.SelectedAreaInUrdu!))
            .WhereIf(!string.IsNullOrEmpty(request.ApplicantName), l => l.ApplicantName != null && l.ApplicantName.Contains(request.ApplicantName!))
            .WhereIf(!string.IsNullOrEmpty(request.Nic), l => l.Nic == request.Nic)
            .WhereIf(!string.IsNullOrEmpty(request.CasteName), l => l.CasteName != null && l.CasteName.Contains(request.CasteName!))
            .WhereIf(!string.IsNullOrEmpty(request.ScoName), l => l.ScoName != null && l.ScoName.Contains(request.ScoName!))
            .WhereIf(!string.IsNullOrEmpty(request.AdlrName), l => l.AdlrName != null && l.AdlrName.Contains(request.AdlrName!))
            .WhereIf(!string.IsNullOrEmpty(request.IntiqalCreatedDate), l => l.IntiqalCreatedDate == request.IntiqalCreatedDate)
            .WhereIf(request.DecisionDateFrom.HasValue, l => l.DecisionDate >= request.DecisionDateFrom)
            .WhereIf(request.DecisionDateTo.HasValue, l => l.DecisionDate <= request.DecisionDateTo)
            .WhereIf(!string.IsNullOrEmpty(request.ChallanTotalRaqba), l => l.ChallanTotalRaqba == request.ChallanTotalRaqba)
            .WhereIf(request.EvaluationPriceMin.HasValue, l => l.EvaluationPrice >= request.EvaluationPriceMin)
            .WhereIf(request.EvaluationPriceMax.HasValue, l => l.EvaluationPrice <= request.EvaluationPriceMax)
            .WhereIf(request.Status.HasValue, l => l.Status == request.Status)
            .WhereIf(!string.IsNullOrEmpty(request.Remarks), l => l.Remarks != null && l.Remarks.Contains(request.Remarks!))
            .WhereIf(request.ScrapedAtFrom.HasValue, l => l.ScrapedAtUtc >= request.ScrapedAtFrom)
            .WhereIf(request.ScrapedAtTo.HasValue, l => l.ScrapedAtUtc <= request.ScrapedAtTo);

        // Counted after filtering and before paging, so the total covers every match.
        var totalCount = await query.CountAsync();

        // Skipped only for an empty SortBy string, since null has already become Id. The flag
        // handed over is the negation of request.SortOrder.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder);

        // Loads only the requested page of full entities. Mapping runs afterwards in memory
        // because the profile calls a JSON parser that could not be translated to SQL.
        var lands = await query.PageBy(request.PageNumber, request.PageSize).ToListAsync();
        // A page past the last row gives an empty Items list, while PaginationInfo still reports
        // the full total.
        var result = new ResponseListDto<GetLandListResponseDto>
        {
            Items = _mapper.Map<List<GetLandListResponseDto>>(lands),
            PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize)
        };

        _logger.LogInformation($"{nameof(GetLandsAsync)} Method Executed");
        return new Response<ResponseListDto<GetLandListResponseDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    public async Task<Response<bool>> UpdateLandAsync(long id, UpdateLandReqDto request)
    {
        _logger.LogInformation($"{nameof(UpdateLandAsync)} Method Running");

        // Mapping onto this loaded entity keeps any members the request does not carry at their
        // stored values before Update writes it.
        var land = await _landRepository.TableNoTracking.FirstOrDefaultAsync(l => l.Id == id);
        if (land is null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }

        _mapper.Map(request, land);
        await _landRepository.Update(land);

        _logger.LogInformation($"{nameof(UpdateLandAsync)} Method Executed");
        return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    public async Task<Response<bool>> DeleteLandAsync(long id)
    {
        _logger.LogInformation($"{nameof(DeleteLandAsync)} Method Running");

        // Looking the row up first means an unknown Id returns Not Found without calling Delete.
        var land = await _landRepository.TableNoTracking.FirstOrDefaultAsync(l => l.Id == id);
        if (land is null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }

        await _landRepository.Delete(land);

        _logger.LogInformation($"{nameof(DeleteLandAsync)} Method Executed");
        return new Response<bool> { IsSuccess = true, Message = "Deleted Successfully", Result = true };
    }
}
