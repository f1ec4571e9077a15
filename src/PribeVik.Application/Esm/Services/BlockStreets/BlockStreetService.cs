/*
 * Creates, reads, lists, exports, updates and deletes block streets, using a block repository for
 * existence checks. Create and update confirm the referenced block before writing. Update and
 * delete load the street first, so an unknown Id stops before any write. The report download calls
 * the list method, so any filter or sort change there also changes report contents. No exceptions
 * are caught, so repository, database and renderer errors reach the caller.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.BlockStreets;

/// <summary>
/// Streets of a block. A street must name an existing block; failures come back as
/// IsSuccess = false with a message.
/// </summary>
public class BlockStreetService : IBlockStreetService
{
    private readonly IRepository<BlockStreet> _blockStreetRepository;
    /// <summary>
    /// Read only to check that a BlockId exists before a street is written.
    /// </summary>
    private readonly IRepository<Block> _blockRepository;
    private readonly ILogger<BlockStreetService> _logger;
    private readonly IMapper _mapper;
    /// <summary>
    /// Turns the list rows into a file in the requested format for the download method.
    /// </summary>
    private readonly IReportRenderer _reportRenderer;

    public BlockStreetService(
        IRepository<BlockStreet> blockStreetRepository,
        IRepository<Block> blockRepository,
        ILogger<BlockStreetService> logger,
        IMapper mapper,
        IReportRenderer reportRenderer)
    {
        _blockStreetRepository = blockStreetRepository;
        _blockRepository = blockRepository;
        _logger = logger;
        _mapper = mapper;
        _reportRenderer = reportRenderer;
    }

    /// <summary>
    /// The response is mapped from the entity after Add returns, so it carries whatever Add set on
    /// it.
    /// </summary>
    public async Task<Response<CreateBlockStreetResDto>> CreateBlockStreetAsync(CreateBlockStreetReqDto request)
    {
        _logger.LogInformation($"{nameof(CreateBlockStreetAsync)} Method Running");

        // A missing block returns before anything is mapped or written. AnyAsync checks for the
        // row without loading it.
        if (!await _blockRepository.TableNoTracking.AnyAsync(b => b.Id == request.BlockId))
        {
            return new Response<CreateBlockStreetResDto>
            {
                IsSuccess = false,
                Message = $"Block with ID '{request.BlockId}' not found.",
                Result = null
            };
        }

        var blockStreet = _mapper.Map<BlockStreet>(request);
        await _blockStreetRepository.Add(blockStreet);

        _logger.LogInformation($"{nameof(CreateBlockStreetAsync)} Method Executed - Block street created with ID: {blockStreet.Id}");
        return new Response<CreateBlockStreetResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreateBlockStreetResDto>(blockStreet)
        };
    }

    public async Task<Response<GetBlockStreetResDto>> GetBlockStreetByIdAsync(long id)
    {
        _logger.LogInformation($"{nameof(GetBlockStreetByIdAsync)} Method Running");

        // The Include loads the parent block so BlockName can be flattened from Block.Name.
        // Without it, this no-tracking query leaves the navigation null.
        var blockStreet = await _blockStreetRepository.TableNoTracking
            .Include(bs => bs.Block)
            .FirstOrDefaultAsync(bs => bs.Id == id);
        // An unknown Id gives IsSuccess false and a null Result, not an exception.
        if (blockStreet is null)
        {
            return new Response<GetBlockStreetResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        return new Response<GetBlockStreetResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = _mapper.Map<GetBlockStreetResDto>(blockStreet)
        };
    }

    public async Task<Response<ResponseListDto<GetBlockStreetListResDto>>> GetBlockStreetsAsync(GetBlockStreetListReqDto request)
    {
        _logger.LogInformation($"{nameof(GetBlockStreetsAsync)} Method Running");

        // Rewrites request.SortBy in place, turning client keys into entity member paths. For
        // example, "BlockName" becomes "Block.Name", "CreatedAt" becomes "CreatedDate", and null
        // becomes "Id". Any other value passes through unchanged.
        request.SortBy = request.SortBy switch
        {
            "Name" => nameof(BlockStreet.Name),
            "BlockId" => nameof(BlockStreet.BlockId),
            "BlockName" => "Block.Name",
            "CreatedDate" or "CreatedAt" => nameof(BlockStreet.CreatedDate),
            "IsActive" => nameof(BlockStreet.IsActive),
            _ => request.SortBy ?? nameof(BlockStreet.Id)
        };

        // Each WhereIf adds its condition only when that filter was supplied. Keyword matches
        // anywhere within Name. Both created-date bounds are inclusive, so a CreatedTo at midnight
        // excludes rows created later that day.
        var query = _blockStreetRepository.TableNoTracking
            .WhereIf(request.Id.HasValue, bs => bs.Id == request.Id!.Value)
            .WhereIf(request.BlockId.HasValue, bs => bs.BlockId == request.BlockId!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), bs => bs.Name != null && bs.Name.Contains(request.Keyword!))
            .WhereIf(request.IsActive.HasValue, bs => bs.IsActive == request.IsActive!.Value)
            .WhereIf(request.CreatedFrom.HasValue, bs => bs.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo.HasValue, bs => bs.CreatedDate <= request.CreatedTo!.Value);

        // Counted after filtering but before paging, so the total covers every match.
        var totalCount = await query.CountAsync();

        // Skipped only when SortBy arrived as an empty string, since null already became Id; the
        // rows are then paged unsorted. The flag handed over is the negation of request.SortOrder.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

        // The projection reads only the listed columns. BlockName comes from the joined block and
        // is null when no block row matches.
        var result = new ResponseListDto<GetBlockStreetListResDto>
        {
            Items = await query.PageBy(request.PageNumber, request.PageSize)
                .Select(bs => new GetBlockStreetListResDto
                {
                    Id = bs.Id,
                    BlockId = bs.BlockId,
                    BlockName = bs.Block != null ? bs.Block.Name : null,
                    Name = bs.Name,
                    IsActive = bs.IsActive,
                    CreatedDate = bs.CreatedDate,
                    CreatedBy = bs.CreatedBy,
                    ModifiedDate = bs.ModifiedDate,
                    ModifiedBy = bs.ModifiedBy
                })
                .ToListAsync(),
            PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize)
        };

        _logger.LogInformation($"{nameof(GetBlockStreetsAsync)} Method Executed");
        return new Response<ResponseListDto<GetBlockStreetListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    /// <summary>
    /// Reuses the list as one page of up to 50000 rows, ordered by Id.
    /// </summary>
    public async Task<Response<byte[]>> DownloadBlockStreetReportAsync(BlockStreetReportRequestDto request)
    {
        _logger.LogInformation($"{nameof(DownloadBlockStreetReportAsync)} Method Running");

        // Only BlockId, Keyword, IsActive and the created-date range are forwarded. The list
        // method always returns IsSuccess true with a non-null Result, which the render call
        // relies on.
        var listResult = await GetBlockStreetsAsync(new GetBlockStreetListReqDto
        {
            PageNumber = 1,
            PageSize = 50000,
            BlockId = request.BlockId,
            Keyword = request.Keyword,
            IsActive = request.IsActive,
            CreatedFrom = request.CreatedFrom,
            CreatedTo = request.CreatedTo
        });

        // Null falls back to pdf, and the value is trimmed and upper-cased, so " excel " reaches
        // the renderer as "EXCEL".
        var format = (request.Format ?? "pdf").Trim().ToUpperInvariant();
        // The dataset name passed must match the one the RDLC template declares for the rows to
        // bind.
        var fileBytes = _reportRenderer.RenderReport("Esm/BlockStreetListing.rdlc", "BlockStreetListing", listResult.Result!.Items, format);

        _logger.LogInformation($"{nameof(DownloadBlockStreetReportAsync)} Method Executed");
        return new Response<byte[]>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = fileBytes
        };
    }

    /// <summary>
    /// Checks the street before the block, so a request where both are wrong gets Not Found.
    /// Mapping onto the loaded entity keeps members the DTO lacks, such as CreatedDate, at their
    /// stored values.
    /// </summary>
    public async Task<Response<bool>> UpdateBlockStreetAsync(long id, UpdateBlockStreetReqDto request)
    {
        _logger.LogInformation($"{nameof(UpdateBlockStreetAsync)} Method Running");

        var existing = await _blockStreetRepository.TableNoTracking.FirstOrDefaultAsync(bs => bs.Id == id);
        if (existing is null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }

        if (!await _blockRepository.TableNoTracking.AnyAsync(b => b.Id == request.BlockId))
        {
            return new Response<bool> { IsSuccess = false, Message = $"Block with ID '{request.BlockId}' not found.", Result = false };
        }

        _mapper.Map(request, existing);
        await _blockStreetRepository.Update(existing);

        _logger.LogInformation($"{nameof(UpdateBlockStreetAsync)} Method Executed");
        return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    public async Task<Response<bool>> DeleteBlockStreetAsync(long id)
    {
        _logger.LogInformation($"{nameof(DeleteBlockStreetAsync)} Method Running");

        // Looking the row up first means an unknown Id returns Not Found without calling Delete.
        var existing = await _blockStreetRepository.TableNoTracking.FirstOrDefaultAsync(bs => bs.Id == id);
        if (existing is null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }

        await _blockStreetRepository.Delete(existing);

        _logger.LogInformation($"{nameof(DeleteBlockStreetAsync)} Method Executed");
        return new Response<bool> { IsSuccess = true, Message = "Deleted Successfully", Result = true };
    }
}
