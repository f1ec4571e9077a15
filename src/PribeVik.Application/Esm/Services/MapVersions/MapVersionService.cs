/*
 * Serves create, read, list, update and delete for map versions. Entities are read with
 * TableNoTracking, written back through the repository's Add, Update and Delete, and converted to
 * and from DTOs with AutoMapper. Create and update check that the target map exists first, then
 * clear IsCurrent on that map's other versions before saving, so a map keeps at most one current
 * version whenever one is set through this service. Failures such as a missing record come back as
 * a Response with IsSuccess false rather than as exceptions.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.MapVersions.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.MapVersions;

public class MapVersionService : IMapVersionService
{
    /// <summary>
    /// Map versions are written through the first repository; the map repository is only queried to
    /// check that a MapId exists.
    /// </summary>
    private readonly IRepository<MapVersion> _mapVersionRepository;
    private readonly IRepository<Map> _mapRepository;
    private readonly ILogger<MapVersionService> _logger;
    private readonly IMapper _mapper;

    public MapVersionService(
        IRepository<MapVersion> mapVersionRepository, 
        IRepository<Map> mapRepository,
        ILogger<MapVersionService> logger, 
        IMapper mapper)
    {
        _mapVersionRepository = mapVersionRepository;
        _mapRepository = mapRepository;
        _logger = logger;
        _mapper = mapper;
    }

    /// <summary>
    /// Creates a new map version; if it is current, the previous current versions are marked false
    /// </summary>
    public async Task<Response<CreateMapVersionResDto>> CreateMapVersionAsync(CreateMapVersionReqDto request)
    {
        _logger.LogInformation($"{nameof(CreateMapVersionAsync)} Method Running");

        // Validate MapId exists
        var map = await _mapRepository.TableNoTracking
            .FirstOrDefaultAsync(m => m.Id == request.MapId);
        
        // A missing map ends the call before any flag is cleared or any row is added, so a bad
        // MapId leaves stored data untouched.
        if (map == null)
        {
            return new Response<CreateMapVersionResDto>
            {
                IsSuccess = false,
                Message = $"Map with ID '{request.MapId}' not found.",
                Result = null
            };
        }

        // If new version is current, mark existing current as false
        if (request.IsCurrent)
        {
            // These rows are loaded without tracking, so each one whose flag is cleared must be
            // passed to Update on its own to be saved.
            var currentVersions = await _mapVersionRepository.TableNoTracking
                .Where(mv => mv.MapId == request.MapId && mv.IsCurrent)
                .ToListAsync();

            foreach (var version in currentVersions)
            {
                version.IsCurrent = false;
                await _mapVersionRepository.Update(version);
            }
        }

        // Mapping happens after the old flags are cleared. For example, if map 5 has version 2
        // current and the request says IsCurrent for map 5, version 2 is set false first and the
        // new row becomes the only current one.
        var mapVersion = _mapper.Map<MapVersion>(request);
        
        await _mapVersionRepository.Add(mapVersion);

        _logger.LogInformation($"{nameof(CreateMapVersionAsync)} Method Executed - MapVersion created with ID: {mapVersion.Id}");

        return new Response<CreateMapVersionResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreateMapVersionResDto>(mapVersion)
        };
    }

    /// <summary>
    /// Retrieves a specific map version by its unique ID
    /// </summary>
    public async Task<Response<GetMapVersionResDto>> GetMapVersionByIdAsync(long id)
    {
        _logger.LogInformation($"{nameof(GetMapVersionByIdAsync)} Method Running");

        // Map is included so its Name can fill MapName in the result.
        var mapVersion = await _mapVersionRepository.TableNoTracking
            .Include(mv => mv.Map)
            .FirstOrDefaultAsync(mv => mv.Id == id);
        
        if (mapVersion == null)
        {
            return new Response<GetMapVersionResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        var resDto = _mapper.Map<GetMapVersionResDto>(mapVersion);
        // MapName is set from the loaded Map after mapping, so it overrides anything the mapper
        // put there, and it is null when Map is null.
        resDto.MapName = mapVersion.Map?.Name;

        return new Response<GetMapVersionResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = resDto
        };
    }

    /// <summary>
    /// Retrieves a filtered, sorted, and paginated list of map versions
    /// </summary>
    public async Task<Response<ResponseListDto<GetMapVersionListResDto>>> GetMapVersionsAsync(GetMapVersionListReqDto request)
    {
        _logger.LogInformation($"{nameof(GetMapVersionsAsync)} Method Running");

        var result = new ResponseListDto<GetMapVersionListResDto>();

        // Map dynamic sort fields
        request.SortBy = request.SortBy switch
        {
            "VersionNo" => nameof(MapVersion.VersionNo),
            "MapName" => "Map.Name",
            "ApprovedDate" => nameof(MapVersion.ApprovedDate),
            "CreatedDate" or "CreatedAt" => nameof(MapVersion.CreatedDate),
            "IsActive" => nameof(MapVersion.IsActive),
            "IsCurrent" => nameof(MapVersion.IsCurrent),
            _ => request.SortBy ?? nameof(MapVersion.Id)
        };

        // Each WhereIf adds its filter only when that field of the request has a value. The date
        // range is inclusive at both ends.
        var query = _mapVersionRepository.TableNoTracking
            .Include(mv => mv.Map)
            .WhereIf(request.Id.HasValue, mv => mv.Id == request.Id)
            .WhereIf(request.MapId.HasValue, mv => mv.MapId == request.MapId!.Value)
            .WhereIf(request.IsCurrent.HasValue, mv => mv.IsCurrent == request.IsCurrent!.Value)
            .WhereIf(request.IsActive.HasValue, mv => mv.IsActive == request.IsActive!.Value)
            .WhereIf(request.CreatedFrom.HasValue, mv => mv.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo.HasValue, mv => mv.CreatedDate <= request.CreatedTo!.Value);

        // The count is taken before ordering and paging, so totalCount covers every filtered row
        // and not just one page.
        var totalCount = await query.CountAsync();

        // Ordering is skipped when SortBy is an empty string; the switch above turns null into Id
        // but passes "" through unchanged. SortOrder is negated before it is passed on.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder);
        // The projection runs in the query, so only the listed columns are read, and MapName is
        // null when a version has no Map.
        result.Items = await query.PageBy(request.PageNumber, request.PageSize)
            .Select(mv => new GetMapVersionListResDto
            {
                Id = mv.Id,
                MapId = mv.MapId,
                MapName = mv.Map != null ? mv.Map.Name : null,
                VersionNo = mv.VersionNo,
                GovtRefNo = mv.GovtRefNo,
                ApprovedDate = mv.ApprovedDate,
                IsCurrent = mv.IsCurrent,
                Remarks = mv.Remarks,
                IsActive = mv.IsActive,
                CreatedDate = mv.CreatedDate,
                CreatedBy = mv.CreatedBy,
                ModifiedDate = mv.ModifiedDate,
                ModifiedBy = mv.ModifiedBy
            })
            .ToListAsync();

        // Pagination data is built from the page number, page size and the total count taken
        // before paging.
        result.PaginationInfo = PaginationHelper.CreatePaginationResponse(
            request.PageNumber,
            totalCount,
            request.PageSize,
            ""
        );

        _logger.LogInformation($"{nameof(GetMapVersionsAsync)} Method Executed");

        return new Response<ResponseListDto<GetMapVersionListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    /// <summary>
    /// Updates an existing map version and ensures only one version is current
    /// </summary>
    public async Task<Response<bool>> UpdateMapVersionAsync(long id, UpdateMapVersionReqDto request)
    {
        _logger.LogInformation($"{nameof(UpdateMapVersionAsync)} Method Running");

        // Check if map version exists
        var existingMapVersion = await _mapVersionRepository.TableNoTracking
            .FirstOrDefaultAsync(mv => mv.Id == id);
        
        if (existingMapVersion == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Validate MapId exists
        var map = await _mapRepository.TableNoTracking
            .FirstOrDefaultAsync(m => m.Id == request.MapId);
        
        if (map == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = $"Map with ID '{request.MapId}' not found.",
                Result = false
            };
        }

        // If updating to current, or moving a current version to another map, mark other versions as non-current
        if (request.IsCurrent && (!existingMapVersion.IsCurrent || existingMapVersion.MapId != request.MapId))
        {
            // The filter keys on request.MapId, not the stored MapId, so moving a version to
            // another map clears that map's current flag; the entry is skipped when the version
            // was already current in the same map, whose other flags were cleared when it first
            // became current.
            var currentVersions = await _mapVersionRepository.TableNoTracking
                .Where(mv => mv.MapId == request.MapId && mv.IsCurrent && mv.Id != id)
                .ToListAsync();

            foreach (var version in currentVersions)
            {
                version.IsCurrent = false;
                await _mapVersionRepository.Update(version);
            }
        }

        // Map updated properties to existing entity
        _mapper.Map(request, existingMapVersion);

        await _mapVersionRepository.Update(existingMapVersion);

        _logger.LogInformation($"{nameof(UpdateMapVersionAsync)} Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Deletes a map version
    /// </summary>
    public async Task<Response<bool>> DeleteMapVersionAsync(long id)
    {
        _logger.LogInformation($"{nameof(DeleteMapVersionAsync)} Method Running");

        // The lookup only confirms the row exists and supplies the entity for Delete.
        var mapVersionToDelete = await _mapVersionRepository.TableNoTracking
            .FirstOrDefaultAsync(mv => mv.Id == id);
        
        if (mapVersionToDelete == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Deleting does not set another version of the same map as current.
        await _mapVersionRepository.Delete(mapVersionToDelete);

        _logger.LogInformation($"{nameof(DeleteMapVersionAsync)} Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
    }
}
