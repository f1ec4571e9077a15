/*
 * Creates, reads, lists, updates and deletes allocations that link a plot file to a user, with an
 * optional booking. Reads start from BaseQuery, which loads allocations without change tracking
 * together with their plot file, user and booking, and AutoMapper turns those entities into
 * PlotFileUserAllocationResDto. The two list methods share one pipeline: filter, translate the
 * sort key to an entity path, count, order, then page. GetMyAllocationsAsync limits rows to the
 * caller given by ICurrentUserService. Each public method wraps its outcome in a Response, and a
 * duplicate or a missing row comes back with IsSuccess false.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.PlotFileUserAllocations
{
    public class PlotFileUserAllocationService : IPlotFileUserAllocationService
    {
        private readonly IRepository<PlotFileUserAllocation> _allocationRepository;
        private readonly ICurrentUserService _currentUserService;
        private readonly ILogger<PlotFileUserAllocationService> _logger;
        private readonly IMapper _mapper;

        public PlotFileUserAllocationService(
            IRepository<PlotFileUserAllocation> allocationRepository,
            ICurrentUserService currentUserService,
            ILogger<PlotFileUserAllocationService> logger,
            IMapper mapper)
        {
            _allocationRepository = allocationRepository;
            _currentUserService = currentUserService;
            _logger = logger;
            _mapper = mapper;
        }

        /// <summary>
        /// Rejects a second allocation for the same plot file and user pair, then stores the mapped
        /// request and returns the stored row in its full read form.
        /// </summary>
        public async Task<Response<PlotFileUserAllocationResDto>> CreateAsync(CreatePlotFileUserAllocationReqDto request)
        {
            _logger.LogInformation($"{nameof(CreateAsync)} Method Running");

            // Any existing row for the pair counts, active or not, so a deactivated allocation
            // also blocks a new one.
            var exists = await _allocationRepository.TableNoTracking
                .AnyAsync(a => a.PlotFileId == request.PlotFileId && a.UserId == request.UserId);

            if (exists)
            {
                return new Response<PlotFileUserAllocationResDto>
                {
                    IsSuccess = false,
                    Message = "An allocation for this plot file and user already exists.",
                    Result = null
                };
            }

            // IsActive defaults to true in the request DTO, so the row is stored as active unless
            // the caller sends false.
            var entity = _mapper.Map<PlotFileUserAllocation>(request);
            await _allocationRepository.Add(entity);

            // Reloads through BaseQuery so the response carries the related plot file, user and
            // booking details; this uses the Id on the entity after Add. If that read finds
            // nothing, Result is null while IsSuccess stays true.
            var result = await GetByIdInternalAsync(entity.Id);

            _logger.LogInformation($"{nameof(CreateAsync)} Method Executed - Allocation ID: {entity.Id}");
            return new Response<PlotFileUserAllocationResDto> { IsSuccess = true, Message = "Created Successfully", Result = result };
        }

        public async Task<Response<PlotFileUserAllocationResDto>> GetByIdAsync(long id)
        {
            _logger.LogInformation($"{nameof(GetByIdAsync)} Method Running");

            var result = await GetByIdInternalAsync(id);
            if (result == null)
            {
                return new Response<PlotFileUserAllocationResDto> { IsSuccess = false, Message = "Not Found", Result = null };
            }

            return new Response<PlotFileUserAllocationResDto> { IsSuccess = true, Message = "Fectched Successfully", Result = result };
        }

        /// <summary>
        /// Paged list of the caller's own allocations; request.UserId is ignored here because the
        /// user always comes from the current user service.
        /// </summary>
        public async Task<Response<ResponseListDto<PlotFileUserAllocationResDto>>> GetMyAllocationsAsync(GetPlotFileUserAllocationListReqDto request)
        {
            _logger.LogInformation($"{nameof(GetMyAllocationsAsync)} Method Running");

            var currentUserId = _currentUserService.UserId;

            var query = BaseQuery()
                .Where(a => a.UserId == currentUserId)
                .WhereIf(request.PlotFileId != null, a => a.PlotFileId == request.PlotFileId!.Value)
                .WhereIf(request.IsActive != null, a => a.IsActive == request.IsActive!.Value);

            // Turns response field names into the entity paths the dynamic ordering needs, e.g.
            // "UserName" becomes "User.UserName". Any other string passes through unchanged and
            // null becomes "Id". An empty string stays empty, which turns ordering off below.
            request.SortBy = request.SortBy switch
            {
                "PlotFileApplicationFormNo" => "PlotFile.ApplicationFormNo",
                "UserName" => "User.UserName",
                "IsActive" => "IsActive",
                "CreatedDate" => "CreatedDate",
                _ => request.SortBy ?? "Id"
            };

            // Counted before ordering and paging, so totalCount covers all filtered rows: 45
            // matches with a page size of 10 still report 45.
            int totalCount = await query.CountAsync();

            // Ordering is applied only when SortBy is non-empty; the third argument gets the
            // negation of request.SortOrder.
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

            // The same PageNumber and PageSize also go into the pagination info, so the returned
            // page and its metadata agree.
            var entities = await query
                .PageBy(request.PageNumber, request.PageSize)
                .ToListAsync();

            var result = _mapper.Map<List<PlotFileUserAllocationResDto>>(entities);
            return new Response<ResponseListDto<PlotFileUserAllocationResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = new ResponseListDto<PlotFileUserAllocationResDto>
                {
                    Items = result,
                    PaginationInfo = PaginationHelper.CreatePaginationResponse(
                        request.PageNumber, totalCount, request.PageSize, "")
                }
            };
        }

        /// <summary>
        /// Returns every allocation of one plot file, unpaged and ordered by user id; a plot file
        /// with no allocations gives an empty list with IsSuccess true.
        /// </summary>
        public async Task<Response<List<PlotFileUserAllocationResDto>>> GetByPlotFileIdAsync(long plotFileId)
        {
            _logger.LogInformation($"{nameof(GetByPlotFileIdAsync)} Method Running");

            var query = BaseQuery()
                .Where(a => a.PlotFileId == plotFileId)
                .OrderBy(a => a.UserId);

            var entities = await query.ToListAsync();
            var result = _mapper.Map<List<PlotFileUserAllocationResDto>>(entities);
            return new Response<List<PlotFileUserAllocationResDto>> { IsSuccess = true, Message = "Fectched Successfully", Result = result };
        }

        /// <summary>
        /// Same pipeline as GetMyAllocationsAsync but across all users, with UserId as an optional
        /// filter; a request with every filter null lists all allocations.
        /// </summary>
        public async Task<Response<ResponseListDto<PlotFileUserAllocationResDto>>> GetListAsync(GetPlotFileUserAllocationListReqDto request)
        {
            _logger.LogInformation($"{nameof(GetListAsync)} Method Running");

            var query = BaseQuery()
                .WhereIf(request.PlotFileId != null, a => a.PlotFileId == request.PlotFileId!.Value)
                .WhereIf(request.UserId != null, a => a.UserId == request.UserId!.Value)
                .WhereIf(request.IsActive != null, a => a.IsActive == request.IsActive!.Value);

            // Same sort key translation as in GetMyAllocationsAsync; change both switches together
            // so the two lists accept the same sort names.
            request.SortBy = request.SortBy switch
            {
                "PlotFileApplicationFormNo" => "PlotFile.ApplicationFormNo",
                "UserName" => "User.UserName",
                "IsActive" => "IsActive",
                "CreatedDate" => "CreatedDate",
                _ => request.SortBy ?? "Id"
            };

            // Taken before paging so the total reflects every filtered row, not just the returned
            // page.
            int totalCount = await query.CountAsync();

            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

            var entities = await query
                .PageBy(request.PageNumber, request.PageSize)
                .ToListAsync();

            var result = _mapper.Map<List<PlotFileUserAllocationResDto>>(entities);
            return new Response<ResponseListDto<PlotFileUserAllocationResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = new ResponseListDto<PlotFileUserAllocationResDto>
                {
                    Items = result,
                    PaginationInfo = PaginationHelper.CreatePaginationResponse(
                        request.PageNumber, totalCount, request.PageSize, "")
                }
            };
        }

        /// <summary>
        /// Overwrites IsActive and BookingId only; PlotFileId and UserId are not touched. A null
        /// BookingId in the request clears any booking link the row had.
        /// </summary>
        public async Task<Response<bool>> UpdateAsync(long id, UpdatePlotFileUserAllocationReqDto request)
        {
            _logger.LogInformation($"{nameof(UpdateAsync)} Method Running");

            // The row is read without tracking, then passed with its two new values to the
            // repository's Update.
            var entity = await _allocationRepository.TableNoTracking.FirstOrDefaultAsync(a => a.Id == id);
            if (entity == null)
            {
                return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
            }

            entity.IsActive = request.IsActive;
            entity.BookingId = request.BookingId;

            await _allocationRepository.Update(entity);
            _logger.LogInformation($"{nameof(UpdateAsync)} Method Executed");
            return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
        }

        /// <summary>
        /// Deletes by id; an unknown id gives IsSuccess false with Result false and nothing is
        /// removed.
        /// </summary>
        public async Task<Response<bool>> DeleteAsync(long id)
        {
            _logger.LogInformation($"{nameof(DeleteAsync)} Method Running");

            var entity = await _allocationRepository.TableNoTracking.FirstOrDefaultAsync(a => a.Id == id);
            if (entity == null)
            {
                return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
            }

            await _allocationRepository.Delete(entity);
            _logger.LogInformation($"{nameof(DeleteAsync)} Method Executed");
            return new Response<bool> { IsSuccess = true, Message = "Deleted Successfully", Result = true };
        }

        /// <summary>
        /// Shared start for the reads: no change tracking, with PlotFile, User and Booking
        /// eager-loaded so the related rows are there when mapping to the response DTO.
        /// </summary>
        private IQueryable<PlotFileUserAllocation> BaseQuery()
        {
            return _allocationRepository.TableNoTracking
                .Include(a => a.PlotFile)
                .Include(a => a.User)
                .Include(a => a.Booking);
        }

        /// <summary>
        /// Single-row lookup used by CreateAsync and GetByIdAsync; it returns null rather than a
        /// failed response so each caller picks its own outcome.
        /// </summary>
        private async Task<PlotFileUserAllocationResDto?> GetByIdInternalAsync(long id)
        {
            var entity = await BaseQuery()
                .FirstOrDefaultAsync(a => a.Id == id);

            return entity == null ? null : _mapper.Map<PlotFileUserAllocationResDto>(entity);
        }
    }
}
