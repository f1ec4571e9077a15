/*
 * Provides create, read, list, update and delete operations for GlPeriod records over an
 * IRepository, and returns each outcome in a Response with a success flag and a message.
 * AutoMapper converts request DTOs to entities and entities to the single-record results, while
 * the list query projects straight into row DTOs. Reads go through the repository's no-tracking
 * table and include the status so its name can be shown. Get, update and delete look the record up
 * by id first and return a Not Found response instead of throwing when it is missing. Each method
 * logs when it starts and again when it finishes successfully.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlPeriods.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Requests;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Fms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Fms.Services.GlPeriods
{
    public class GlPeriodService : IGlPeriodService
    {
        /// <summary>
        /// Serves both the queries, through TableNoTracking, and the Add, Update and Delete writes.
        /// </summary>
        private readonly IRepository<GlPeriod> _repository;
        private readonly ILogger<GlPeriodService> _logger;
        private readonly IMapper _mapper;

        public GlPeriodService(IRepository<GlPeriod> repository, ILogger<GlPeriodService> logger, IMapper mapper)
        {
            _repository = repository;
            _logger = logger;
            _mapper = mapper;
        }

        public async Task<Response<CreateGlPeriodResDto>> CreateAsync(CreateGlPeriodReqDto request)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(CreateAsync), "Method Running");

            // The mapper builds a fresh entity from the request, so it has no stored Id until the
            // repository has added it.
            var entity = _mapper.Map<GlPeriod>(request);
            await _repository.Add(entity);

            // Id is read from the same object handed to Add, so the log and the response show
            // whatever value the entity holds after the add.
            _logger.LogInformation("{MethodName} {Message} Id: {Id}", nameof(CreateAsync), "Method Executed", entity.Id);

            return new Response<CreateGlPeriodResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateGlPeriodResDto>(entity)
            };
        }

        public async Task<Response<GetGlPeriodResDto?>> GetByIdAsync(long id)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetByIdAsync), "Method Running");

            // Status is included so that its name can be copied into the result below.
            var entity = await _repository.TableNoTracking
                .Include(x => x.GlPeriodStatus)
                .FirstOrDefaultAsync(x => x.Id == id);

            // An unknown id yields IsSuccess false with a null Result, and the completion message
            // is not logged.
            if (entity == null)
            {
                return new Response<GetGlPeriodResDto?>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var res = _mapper.Map<GetGlPeriodResDto>(entity);
            // Set by hand after mapping, and it stays null when the period has no status.
            res.GlPeriodStatusName = entity.GlPeriodStatus?.Name;

            _logger.LogInformation("{MethodName} {Message}", nameof(GetByIdAsync), "Method Executed");

            return new Response<GetGlPeriodResDto?>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = res
            };
        }

        public async Task<Response<ResponseListDto<GetGlPeriodListResDto>>> GetListAsync(GetGlPeriodListReqDto request)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetListAsync), "Method Running");

            // Map sortBy to actual field name
            request.SortBy = request.SortBy switch
            {
                "StartDate" => "StartDate",
                "EndDate" => "EndDate",
                "IsActive" => "IsActive",
                _ => request.SortBy ?? "Id"
            };

            // In the SortBy switch above, the three named cases map to themselves and any other
            // value passes through, so only null changes: null becomes "Id", "EndDate" stays
            // "EndDate". Each WhereIf adds its condition only when that filter has a value, so a
            // request with just IsActive = true leaves both date bounds out.
            var query = _repository.TableNoTracking
                .Include(x => x.GlPeriodStatus)
                .WhereIf(request.IsActive.HasValue, x => x.IsActive == request.IsActive.Value)
                .WhereIf(request.StartFrom.HasValue, x => x.StartDate >= request.StartFrom.Value)
                .WhereIf(request.EndTo.HasValue, x => x.EndDate <= request.EndTo.Value);

            // Counted before ordering and paging, so the total covers every filtered row and not
            // just the returned page.
            var totalCount = await query.CountAsync();

            // Ordering is skipped when SortBy is empty, and SortOrder is negated before being
            // passed; paging is composed before Select, and the status name is read through the
            // navigation inside the projection.
            var result = await query
                .OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder)
                .PageBy(request.PageNumber, request.PageSize)
                .Select(x => new GetGlPeriodListResDto
                {
                    Id = x.Id,
                    StartDate = x.StartDate,
                    EndDate = x.EndDate,
                    GlPeriodStatusName = x.GlPeriodStatus != null ? x.GlPeriodStatus.Name : null,
                    IsActive = x.IsActive
                })
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetListAsync), "Method Executed");

            // Pagination details come from the requested page number and size together with the
            // filtered total.
            return new Response<ResponseListDto<GetGlPeriodListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = new ResponseListDto<GetGlPeriodListResDto>
                {
                    Items = result,
                    PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "")
                }
            };
        }

        public async Task<Response<bool>> UpdateAsync(long id, UpdateGlPeriodReqDto request)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(UpdateAsync), "Method Running");

            // Loaded without tracking, then handed to the repository's Update after the request
            // has been copied onto it.
            var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);

            if (entity == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Copies the request onto the loaded instance instead of building a new one, so fields
            // the request lacks, such as Id, keep their stored values.
            _mapper.Map(request, entity);
            await _repository.Update(entity);

            _logger.LogInformation("{MethodName} {Message}", nameof(UpdateAsync), "Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        public async Task<Response<bool>> DeleteAsync(long id)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(DeleteAsync), "Method Running");

            var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);

            // As with get, a missing id returns a Not Found response with Result false.
            if (entity == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Only reached once the record has been found, so the repository receives the loaded
            // entity.
            await _repository.Delete(entity);

            _logger.LogInformation("{MethodName} {Message}", nameof(DeleteAsync), "Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
