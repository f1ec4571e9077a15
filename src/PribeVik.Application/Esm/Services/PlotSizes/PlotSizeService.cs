/*
 * Application service for plot size records that checks names for uniqueness, maps request DTOs
 * onto the PlotSize entity and back, and wraps every outcome in a Response whose IsSuccess and
 * Message report the result rather than throwing. Reads go through the repository's
 * TableNoTracking query. Create, update and delete then hand the entity to the repository's Add,
 * Update or Delete. GetPlotSizesAsync builds the filtered, sorted and paged listing, and
 * DownloadPlotSizeReportAsync reuses it to gather rows before passing them to the report renderer.
 */
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using AutoMapper;


namespace PribeVik.Application.Esm.Services.PlotSizes
{
    public class PlotSizeService : IPlotSizeService
    {
        private readonly IRepository<PlotSize> _plotSizeRepository;
        private readonly ILogger<PlotSizeService> _logger;
        private readonly IMapper _mapper;
        /// <summary>
        /// Used only by DownloadPlotSizeReportAsync to turn the listing rows into a file in the
        /// requested format.
        /// </summary>
        private readonly IReportRenderer _reportRenderer;

        public PlotSizeService(
            IRepository<PlotSize> plotSizeRepository,
            ILogger<PlotSizeService> logger,
            IMapper mapper,
            IReportRenderer reportRenderer)
        {
            _plotSizeRepository = plotSizeRepository;
            _logger = logger;
            _mapper = mapper;
            _reportRenderer = reportRenderer;
        }

        public async Task<Response<CreatePlotSizeResDto>> CreatePlotSizeAsync(CreatePlotSizeReqDto request)
        {
            _logger.LogInformation(nameof(CreatePlotSizeAsync) + " Method Running");

            // Matches on exact Name equality; the first row with that name ends the method with a
            // failed response, so nothing is mapped or added.
            var existingPlotSize = await _plotSizeRepository.TableNoTracking
                .FirstOrDefaultAsync(ps => ps.Name == request.Name);

            if (existingPlotSize != null)
            {
                return new Response<CreatePlotSizeResDto>
                {
                    IsSuccess = false,
                    Message = $"Plot size with name '{request.Name}' already exists.",
                    Result = null
                };
            }

            var plotSize = _mapper.Map<PlotSize>(request);
            await _plotSizeRepository.Add(plotSize);

            // Id is read after Add, so the logged value is whatever the entity holds once the
            // repository call returns.
            _logger.LogInformation($"{nameof(CreatePlotSizeAsync)} Method Executed - PlotSize created with ID: {plotSize.Id}");

            var result = _mapper.Map<CreatePlotSizeResDto>(plotSize);

            return new Response<CreatePlotSizeResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = result
            };
        }

        /// <summary>
        /// A missing id gives IsSuccess false with a null Result.
        /// </summary>
        public async Task<Response<GetPlotSizeResDto?>> GetPlotSizeByIdAsync(long id)
        {
            _logger.LogInformation(nameof(GetPlotSizeByIdAsync) + " Method Running");

            var plotSize = await _plotSizeRepository.TableNoTracking
                .FirstOrDefaultAsync(ps => ps.Id == id);

            if (plotSize == null)
            {
                return new Response<GetPlotSizeResDto?>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var result = _mapper.Map<GetPlotSizeResDto>(plotSize);

            return new Response<GetPlotSizeResDto?>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<ResponseListDto<GetPlotSizeListResDto>>> GetPlotSizesAsync(GetPlotSizeListReqDto request)
        {
            _logger.LogInformation(nameof(GetPlotSizesAsync) + " Method Running");

            // Normalises the sort key: the listed names map to themselves, "CreatedAt" is an alias
            // for "CreatedDate", any other non-null value passes through unchanged, and null falls
            // back to "Id". For example, null becomes "Id", "CreatedAt" becomes "CreatedDate", and
            // an empty string stays empty.
            var sortBy = request.SortBy switch
            {
                "Name"       => "Name",
                "Marla"      => "Marla",
                "SqYd"       => "SqYd",
                "SqFt"       => "SqFt",
                "CreatedDate" => "CreatedDate",
                "CreatedAt"  => "CreatedDate",
                "IsActive"   => "IsActive",
                _            => request.SortBy ?? nameof(PlotSize.Id)
            };

            // The normalised key is written back onto the request object, so the caller's DTO is
            // changed.
            request.SortBy = sortBy;


            var result = new ResponseListDto<GetPlotSizeListResDto>();

            // Each filter is given a flag saying whether its request field was supplied, so an
            // unset Id, Keyword, IsActive or date bound adds no condition. The date bounds are
            // inclusive on both ends.
            var query = _plotSizeRepository.TableNoTracking
                .WhereIf(request.Id.HasValue, ps => ps.Id == request.Id)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), ps =>
                    ps.Name != null && ps.Name.Contains(request.Keyword!))
                .WhereIf(request.IsActive.HasValue, ps => ps.IsActive == request.IsActive!.Value)
                .WhereIf(request.CreatedFrom.HasValue, ps => ps.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, ps => ps.CreatedDate <= request.CreatedTo!.Value);

            // Counted before sorting and paging, so totalCount covers every filtered row, not just
            // the returned page.
            var totalCount = await query.CountAsync();

            // SortBy is never null after the switch, so the flag is false only when SortBy is an
            // empty string. The inverse of request.SortOrder is passed as the last argument.
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

            // The projection runs inside the query, so FilesCount is taken from the PlotFiles
            // navigation per row without loading the files themselves.
            var items = await query.PageBy(request.PageNumber, request.PageSize)
                .Select(ps => new GetPlotSizeListResDto
                {
                    Id = ps.Id,
                    Name = ps.Name,
                    Marla = ps.Marla,
                    SqYd = ps.SqYd,
                    SqFt = ps.SqFt,
                    IsActive = ps.IsActive,
                    FilesCount = ps.PlotFiles.Count,
                    CreatedDate = ps.CreatedDate,
                    CreatedBy = ps.CreatedBy,
                    ModifiedDate = ps.ModifiedDate,
                    ModifiedBy = ps.ModifiedBy
                })
                .ToListAsync();

            result.Items = items;
            // Page metadata is built from the pre-paging totalCount together with the requested
            // page number and size.
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize);

            _logger.LogInformation(nameof(GetPlotSizesAsync) + " Method Executed");

            return new Response<ResponseListDto<GetPlotSizeListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<byte[]?>> DownloadPlotSizeReportAsync(PlotSizeReportRequestDto request)
        {
            _logger.LogInformation(nameof(DownloadPlotSizeReportAsync) + " Method Running");

            // Reuses the listing query as a single first page of up to 50000 rows. SortBy and Id
            // are not passed, so the sort key falls back to "Id" and no id filter applies.
            var listResult = await GetPlotSizesAsync(new GetPlotSizeListReqDto
            {
                PageNumber = 1,
                PageSize = 50000,
                Keyword = request.Keyword,
                IsActive = request.IsActive,
                CreatedFrom = request.CreatedFrom,
                CreatedTo = request.CreatedTo
            });

            // The null-forgiving access relies on GetPlotSizesAsync, which always returns a
            // response with a non-null Result.
            var items = listResult.Result!.Items;

            // A missing format defaults to "pdf", and the value is trimmed and upper-cased before
            // rendering, so " xlsx " reaches the renderer as "XLSX".
            var format = (request.Format ?? "pdf").Trim().ToUpperInvariant();

            // Renders the Esm/PlotSizeListing.rdlc report with the listing rows bound to the data
            // source named "PlotSizeListing".
            var bytes = _reportRenderer.RenderReport(
                reportFileName: "Esm/PlotSizeListing.rdlc",
                dataSourceName: "PlotSizeListing",
                data: items,
                format: format);

            _logger.LogInformation(nameof(DownloadPlotSizeReportAsync) + " Method Executed");

            return new Response<byte[]?>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = bytes
            };
        }

        public async Task<Response<bool>> UpdatePlotSizeAsync(long id, UpdatePlotSizeReqDto request)
        {
            _logger.LogInformation(nameof(UpdatePlotSizeAsync) + " Method Running");

            // Loaded without tracking; the same instance is later mapped onto and passed to
            // Update.
            var existingPlotSize = await _plotSizeRepository.TableNoTracking
                .FirstOrDefaultAsync(ps => ps.Id == id);

            if (existingPlotSize == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // The duplicate check runs only when the name changes. It excludes this record's own
            // id, so keeping the current name never counts as a clash.
            if (existingPlotSize.Name != request.Name)
            {
                var duplicatePlotSize = await _plotSizeRepository.TableNoTracking
                    .FirstOrDefaultAsync(ps => ps.Name == request.Name && ps.Id != id);

                if (duplicatePlotSize != null)
                {
                    return new Response<bool>
                    {
                        IsSuccess = false,
                        Message = $"Plot size with name '{request.Name}' already exists.",
                        Result = false
                    };
                }
            }

            // Maps the request's values onto the loaded entity in place rather than creating a new
            // instance.
            _mapper.Map(request, existingPlotSize);
            await _plotSizeRepository.Update(existingPlotSize);

            _logger.LogInformation(nameof(UpdatePlotSizeAsync) + " Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        public async Task<Response<bool>> DeletePlotSizeAsync(long id)
        {
            _logger.LogInformation(nameof(DeletePlotSizeAsync) + " Method Running");

            // The record is first fetched so that an unknown id returns "Not Found" instead of
            // reaching Delete.
            var existingPlotSize = await _plotSizeRepository.TableNoTracking
                .FirstOrDefaultAsync(ps => ps.Id == id);

            if (existingPlotSize == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _plotSizeRepository.Delete(existingPlotSize);

            _logger.LogInformation(nameof(DeletePlotSizeAsync) + " Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
