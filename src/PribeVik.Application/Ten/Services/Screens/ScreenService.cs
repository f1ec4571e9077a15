/*
 * Creates, reads, lists, updates and deletes Screen entities through a generic repository, with
 * AutoMapper converting between request DTOs, entities and response DTOs. Every method logs on
 * entry and wraps its outcome in a Response, whose IsSuccess flag and message report success or a
 * missing id instead of throwing. Reads use TableNoTracking, and the single and list reads also
 * bring in the related Module and ParentScreen so their names reach the caller. Update and delete
 * first look the row up by id and call the repository's write method only when it exists.
 */
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Screens.Dtos;
using PribeVik.Domain.Ten.Entities;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Ten.Services.Screens
{
    public class ScreenService : IScreenService
    {
        private readonly IRepository<Screen> _screenRepository;
        private readonly ILogger<ScreenService> _logger;
        private readonly IMapper _mapper;

        public ScreenService(
            IRepository<Screen> screenRepository,
            ILogger<ScreenService> logger,
            IMapper mapper)
        {
            _screenRepository = screenRepository;
            _logger = logger;
            _mapper = mapper;
        }

        /// <summary>
        /// Maps the request to a new entity, hands it to the repository, then maps that same entity
        /// into the response, so the Id that is logged and returned is read only after Add has
        /// completed.
        /// </summary>
        public async Task<Response<CreateScreenResDto>> CreateScreenAsync(CreateScreenReqDto request)
        {
            _logger.LogInformation($"{nameof(CreateScreenAsync)} Method Running");
            var screen = _mapper.Map<Screen>(request);
            
            await _screenRepository.Add(screen);
            
            _logger.LogInformation($"{nameof(CreateScreenAsync)} Method Executed - Screen created with ID: {screen.Id}");
            
            return new Response<CreateScreenResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateScreenResDto>(screen)
            };
        }

        /// <summary>
        /// A missing id yields IsSuccess false with a null Result rather than an exception.
        /// </summary>
        public async Task<Response<GetScreenResDto>> GetScreenByIdAsync(long id)
        {
            _logger.LogInformation($"{nameof(GetScreenByIdAsync)} Method Running");
            // The includes load Module and ParentScreen together with the screen so their names
            // can be copied onto the DTO below; a screen with no module or parent gets a null name
            // through the ?. checks.
            var screen = await _screenRepository.TableNoTracking
                .Include(s => s.Module)
                .Include(s => s.ParentScreen)
                .FirstOrDefaultAsync(s => s.Id == id);

            if (screen == null)
            {
                return new Response<GetScreenResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var screenDto = _mapper.Map<GetScreenResDto>(screen);
            screenDto.ModuleName = screen.Module?.Name;
            screenDto.ParentScreenName = screen.ParentScreen?.Name;
            
            return new Response<GetScreenResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = screenDto
            };
        }

        public async Task<Response<ResponseListDto<GetScreenListResDto>>> GetScreensAsync(GetScreenListReqDto request)
        {
            _logger.LogInformation($"{nameof(GetScreensAsync)} Method Running");
            
            // Normalizes the sort field before it reaches OrderByIf: listed names map to
            // themselves, "CreatedAt" becomes "CreatedDate", a null SortBy becomes "Id", and any
            // other value is kept as given.
            request.SortBy = request.SortBy switch
            {
                "Name" => "Name",
                "Code" => "Code",
                "RouteUrl" => "RouteUrl",
                "SequenceNumber" => "SequenceNumber",
                "IsActive" => "IsActive",
                "IsVisible" => "IsVisible",
                "ModuleId" => "ModuleId",
                "CreatedDate" or "CreatedAt" => "CreatedDate",
                _ => request.SortBy ?? "Id"
            };
            
            var result = new ResponseListDto<GetScreenListResDto>();

            // The filters combine with AND, and each one is paired with a check that its request
            // field is set. Keyword matches when any of Name, Code, Description or RouteUrl
            // contains it, and null columns are skipped.
            var query = _screenRepository.TableNoTracking
                .Include(s => s.Module)
                .Include(s => s.ParentScreen)
                .WhereIf(request.Id.HasValue, s => s.Id == request.Id)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), s => 
                    (s.Name != null && s.Name.Contains(request.Keyword!)) ||
                    (s.Code != null && s.Code.Contains(request.Keyword!)) ||
                    (s.Description != null && s.Description.Contains(request.Keyword!)) ||
                    (s.RouteUrl != null && s.RouteUrl.Contains(request.Keyword!)))
                .WhereIf(request.IsActive.HasValue, s => s.IsActive == request.IsActive!.Value)
                .WhereIf(request.IsVisible.HasValue, s => s.IsVisible == request.IsVisible!.Value)
                .WhereIf(request.ModuleId.HasValue, s => s.ModuleId == request.ModuleId!.Value)
                .WhereIf(request.ParentScreenId.HasValue, s => s.ParentScreenId == request.ParentScreenId!.Value)
                .WhereIf(request.CreatedFrom.HasValue, s => s.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, s => s.CreatedDate <= request.CreatedTo!.Value);

            // Counting happens before ordering and paging, so totalCount covers every row that
            // matches the filters, not just the returned page.
            var totalCount = await query.CountAsync();

            // SortOrder is passed negated as the direction argument.
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

            // The projection builds the list DTOs inside the query instead of going through the
            // mapper; the null checks give ModuleName or ParentScreenName a null value for screens
            // without a module or parent.
            var screens = await query.PageBy(request.PageNumber, request.PageSize)
                .Select(s => new GetScreenListResDto
                {
                    Id = s.Id,
                    Code = s.Code,
                    Name = s.Name,
                    Description = s.Description,
                    RouteUrl = s.RouteUrl,
                    Icon = s.Icon,
                    Color = s.Color,
                    SequenceNumber = s.SequenceNumber,
                    IsActive = s.IsActive,
                    IsVisible = s.IsVisible,
                    RequiresAuth = s.RequiresAuth,
                    ModuleId = s.ModuleId,
                    ModuleName = s.Module != null ? s.Module.Name : null,
                    ParentScreenId = s.ParentScreenId,
                    ParentScreenName = s.ParentScreen != null ? s.ParentScreen.Name : null,
                    CreatedDate = s.CreatedDate,
                    CreatedBy = s.CreatedBy,
                    ModifiedDate = s.ModifiedDate,
                    ModifiedBy = s.ModifiedBy
                })
                .ToListAsync();

            result.Items = screens;
            // Built from the request's page number and size and the filtered count taken before
            // paging.
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(
                request.PageNumber,
                totalCount,
                request.PageSize,
                "");

            _logger.LogInformation($"{nameof(GetScreensAsync)} Method Executed");
            
            return new Response<ResponseListDto<GetScreenListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Returns a Response whose Result is false with IsSuccess false when no row has the id,
        /// and true once the repository update has completed.
        /// </summary>
        public async Task<Response<bool>> UpdateScreenAsync(long id, UpdateScreenReqDto request)
        {
            _logger.LogInformation($"{nameof(UpdateScreenAsync)} Method Running");
            // The lookup uses TableNoTracking, so the entity passed to Update comes from a query
            // that did not track it.
            var screen = await _screenRepository.TableNoTracking
                .FirstOrDefaultAsync(s => s.Id == id);
            
            if (screen == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Maps onto the loaded instance rather than creating a new one, so the entity keeps
            // its Id and any members the map leaves alone keep their stored values.
            _mapper.Map(request, screen);
            await _screenRepository.Update(screen);
            
            _logger.LogInformation($"{nameof(UpdateScreenAsync)} Method Executed");
            
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        /// <summary>
        /// Looks the screen up first, so an unknown id gives IsSuccess false and "Not Found"
        /// instead of reaching the repository's Delete.
        /// </summary>
        public async Task<Response<bool>> DeleteScreenAsync(long id)
        {
            _logger.LogInformation($"{nameof(DeleteScreenAsync)} Method Running");
            var screen = await _screenRepository.TableNoTracking
                .FirstOrDefaultAsync(s => s.Id == id);
            
            if (screen == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Receives the entity loaded above, not just the id.
            await _screenRepository.Delete(screen);
            
            _logger.LogInformation($"{nameof(DeleteScreenAsync)} Method Executed");
            
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
