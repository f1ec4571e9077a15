/*
 * Creates, reads, lists, reports on, updates and deletes map records through a generic repository,
 * using AutoMapper to convert between entities and DTOs. Each operation wraps its outcome in a
 * Response with a success flag and message. When an id is missing, the lookup methods return
 * IsSuccess false with "Not Found" rather than throwing. The listing method builds a filtered,
 * counted, sorted and paged query. The report method reuses that listing with one large page and
 * passes the rows to the report renderer.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Maps.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PribeVik.Application.Esm.Services.Maps
{
    public class MapService : IMapService
    {
        private readonly IRepository<Map> _mapRepository;
        private readonly ILogger<MapService> _logger;
        private readonly IMapper _mapper;
        private readonly IReportRenderer _reportRenderer;

        public MapService(
            IRepository<Map> mapRepository,
            ILogger<MapService> logger,
            IMapper mapper,
            IReportRenderer reportRenderer)
        {
            _mapRepository = mapRepository;
            _logger = logger;
            _mapper = mapper;
            _reportRenderer = reportRenderer;
        }

        public async Task<Response<CreateMapResDto>> CreateMapAsync(CreateMapReqDto request)
        {
            _logger.LogInformation("CreateMapAsync Method Running");

            // The response below is mapped from this same entity after Add completes, so it
            // reflects the entity's state at that point, including the Id that is logged.
            var map = _mapper.Map<Map>(request);

            await _mapRepository.Add(map);

            _logger.LogInformation("{MethodName} {MethodExecutionStatus} - Map created with ID: {MapId}", "CreateMapAsync", "Method Executed", map.Id);
            return new Response<CreateMapResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateMapResDto>(map)
            };
        }
        public async Task<Response<GetMapResDto>> GetMapByIdAsync(long id)
        {
            _logger.LogInformation("GetMapByIdAsync Method Running");

            var data = await _mapRepository.TableNoTracking.FirstOrDefaultAsync(m => m.Id == id);
            // No row with this id gives a failed response with a null Result instead of an
            // exception.
            if (data == null)
            {
                return new Response<GetMapResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var map = _mapper.Map<GetMapResDto>(data);
            return new Response<GetMapResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = map
            };
        }
        public async Task<Response<ResponseListDto<GetMapListResDto>>> GetMapsAsync(GetMapListReqDto request)
        {
            _logger.LogInformation("GetMapsAsync Method Running");

            var maps = new List<GetMapListResDto>();

            // Maps accepted sort names to entity property names, with CreatedAt as an alias for
            // CreatedDate. Any other non-null value passes through unchanged, and null becomes Id.
            // For example, null sorts by Id, "Foo" reaches OrderByIf as "Foo", and an empty string
            // stays empty.
            request.SortBy = request.SortBy switch
            {
                "Name" => nameof(Map.Name),
                "CreatedDate" => nameof(Map.CreatedDate),
                "CreatedAt" => nameof(Map.CreatedDate),
                "IsActive" => nameof(Map.IsActive),
                _ => request.SortBy ?? nameof(Map.Id)
            };

            var result = new ResponseListDto<GetMapListResDto>();

            // Each WhereIf adds its filter only when its condition holds. A non-empty Keyword
            // matches a substring of Name or Notes, and a row whose column is null cannot match on
            // that column.
            var query = _mapRepository.TableNoTracking
                .WhereIf(request.Id.HasValue, m => m.Id == request.Id)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), m =>
                    (m.Name != null && m.Name.Contains(request.Keyword!)) ||
                    (m.Notes != null && m.Notes.Contains(request.Keyword!)))
                .WhereIf(request.IsActive.HasValue, m => m.IsActive == request.IsActive!.Value)
                .WhereIf(request.CreatedFrom.HasValue, m => m.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, m => m.CreatedDate <= request.CreatedTo!.Value);

            // The count is taken after filtering but before ordering and paging, so it is the
            // total number of matching rows, not the size of one page.
            var totalCount = await query.CountAsync();

            // An empty SortBy, which is possible only if the caller sent "", skips ordering. The
            // third argument is the negation of SortOrder.
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder);

            // The projection runs inside the query, so only these columns are selected for the
            // requested page.
            maps = await query.PageBy(request.PageNumber, request.PageSize).Select(m => new GetMapListResDto
            {
                Id = m.Id,
                Name = m.Name,
                Notes = m.Notes,
                IsActive = m.IsActive,
                CreatedDate = m.CreatedDate,
                CreatedBy = m.CreatedBy,
                ModifiedDate = m.ModifiedDate,
                ModifiedBy = m.ModifiedBy
            }).ToListAsync();

            result.Items = maps;
            // The pagination info combines the requested page number and size with the unpaged
            // total counted above.
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize);

            _logger.LogInformation("{MethodName} {MethodExecutionStatus}", "GetMapsAsync", "Method Executed");
            return new Response<ResponseListDto<GetMapListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }
        public async Task<Response<byte[]>> DownloadMapReportAsync(MapReportRequestDto request)
        {
            _logger.LogInformation("DownloadMapReportAsync Method Running");

            // Requests page 1 with 50,000 rows, so a report holds at most 50,000 matching maps. Id
            // and SortBy stay unset, so the switch in GetMapsAsync sorts by Id.
            var allRows = await GetMapsAsync(new GetMapListReqDto
            {
                PageNumber = 1,
                PageSize = 50000,
                Keyword = request.Keyword,
                IsActive = request.IsActive,
                CreatedFrom = request.CreatedFrom,
                CreatedTo = request.CreatedTo
            });
            var rows = allRows.Result.Items;

            // Format defaults to pdf and is trimmed and upper-cased before it is passed along with
            // the report path and name; for example, " xlsx " becomes "XLSX".
            var bytes = _reportRenderer.RenderReport(
                "Esm/MapListing.rdlc",
                "MapListing",
                rows,
                (request.Format ?? "pdf").Trim().ToUpperInvariant());
            _logger.LogInformation("{MethodName} {MethodExecutionStatus}", "DownloadMapReportAsync", "Method Executed");
            return new Response<byte[]>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = bytes
            };
        }
        public async Task<Response<bool>> UpdateMapAsync(long id, UpdateMapReqDto request)
        {
            _logger.LogInformation("UpdateMapAsync Method Running");

            // Loads the current row first so that a missing id returns Not Found before any
            // mapping or update happens.
            var data = await _mapRepository.TableNoTracking.FirstOrDefaultAsync(m => m.Id == id);
            if (data == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Copies the request's values onto the fetched entity in place, then hands that same
            // instance to the repository to save.
            _mapper.Map(request, data);
            await _mapRepository.Update(data);

            _logger.LogInformation("{MethodName} {MethodExecutionStatus}", "UpdateMapAsync", "Method Executed");
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }
        public async Task<Response<bool>> DeleteMapAsync(long id)
        {
            _logger.LogInformation("DeleteMapAsync Method Running");

            // Checks that the row exists first, so a missing id returns Not Found and Delete is
            // never called with null.
            var data = await _mapRepository.TableNoTracking.FirstOrDefaultAsync(m => m.Id == id);
            if (data == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _mapRepository.Delete(data);

            _logger.LogInformation("{MethodName} {MethodExecutionStatus}", "DeleteMapAsync", "Method Executed");
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
