/*
 * Creates, reads, lists, exports, updates and deletes Block entities through a generic repository,
 * and every read goes through its no-tracking query. Each public method logs on entry and returns
 * a Response wrapper. Not-found and duplicate cases come back as IsSuccess false with a message
 * rather than as exceptions. Create and update check that neither the code nor the name belongs to
 * another block before mapping the DTO and persisting it. Listing applies optional filters, counts
 * the matches, then sorts, pages and projects to list DTOs. The report applies similar filters
 * with a fixed order and hands the rows to the report renderer.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Blocks.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Esm.Services.Blocks
{
    public class BlockService : IBlockService
    {
        /// <summary>
        /// Source of every query in this service and target of Add, Update and Delete.
        /// </summary>
        private readonly IRepository<Block> _blockRepository;
        private readonly ILogger<BlockService> _logger;
        private readonly IMapper _mapper;
        /// <summary>
        /// Turns the report rows built in DownloadBlockReportAsync into file bytes.
        /// </summary>
        private readonly IReportRenderer _reportRenderer;

        public BlockService(
            IRepository<Block> blockRepository,
            ILogger<BlockService> logger,
            IMapper mapper,
            IReportRenderer reportRenderer)
        {
            _blockRepository = blockRepository;
            _logger = logger;
            _mapper = mapper;
            _reportRenderer = reportRenderer;
        }


        public async Task<Response<CreateBlockResDto>> CreateBlockAsync(CreateBlockReqDto request)
        {
            _logger.LogInformation($"{nameof(CreateBlockAsync)} Method Running");

            // Code is checked before name, so a request that duplicates both gets only the code
            // message. Either failure returns before anything is mapped or added.
            var existingBlock = await _blockRepository.TableNoTracking.FirstOrDefaultAsync(b => b.Code == request.Code);
            if(!(existingBlock is null))
            {
                return new Response<CreateBlockResDto>
                {
                    IsSuccess = false,
                    Message = $"Block with code '{request.Code}' already exists.",
                    Result = null
                };
            }

            var blockNameExists = await _blockRepository.TableNoTracking.AnyAsync(b => b.Name == request.Name);
            if (blockNameExists)
            {
                return new Response<CreateBlockResDto>
                {
                    IsSuccess = false,
                    Message = $"Block with name '{request.Name}' already exists.",
                    Result = null
                };
            }

            // The success log and the returned DTO both read this entity after Add, so they show
            // whatever state Add leaves on it.
            var block = _mapper.Map<Block>(request);
            await _blockRepository.Add(block);

            _logger.LogInformation($"{nameof(CreateBlockAsync)} {ApplicationConstants.METHOD_EXECUTED} - Block created with ID: {block.Id}");

            return new Response<CreateBlockResDto>
            {
                IsSuccess = true,
                Message = $"Created Successfully",
                Result = _mapper.Map<CreateBlockResDto>(block)
            };
        }

        public async Task<Response<GetBlockResDto>> GetBlockByIdAsync(long id)
        {
            _logger.LogInformation($"{nameof(GetBlockByIdAsync)} Method Running");

            // A missing id gives a failed response with message "Not Found" and a null Result, not
            // an exception.
            var block = await _blockRepository.TableNoTracking.FirstOrDefaultAsync(b => b.Id == id);
            if(block is null)
            {
                return new Response<GetBlockResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }
            var blockDto = _mapper.Map<GetBlockResDto>(block);

            return new Response<GetBlockResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = blockDto
            };
        }

        public async Task<Response<ResponseListDto<GetBlockListResDto>>> GetBlocksAsync(GetBlockListReqDto request)
        {
            // After the switch below SortBy is never null. For example "CreatedAt" becomes
            // "CreatedDate", an unrecognised key such as "Foo" passes through unchanged, and null
            // becomes "Id".
            _logger.LogInformation($"{nameof(GetBlocksAsync)} Method Running");

            // Map client sortBy keys to entity property names.
            request.SortBy = request.SortBy switch
            {
                "Code" => nameof(Block.Code),
                "Name" => nameof(Block.Name),
                "SortOrder" => nameof(Block.SortOrder),
                "CreatedDate" => nameof(Block.CreatedDate),
                "CreatedAt" => nameof(Block.CreatedDate),
                "IsActive" => nameof(Block.IsActive),
                _ => request.SortBy ?? nameof(Block.Id)
            };

            var result = new ResponseListDto<GetBlockListResDto>();

            // Each filter applies only when its request value is set. Because && binds tighter
            // than ||, the keyword matches a substring of Code or of Name. CreatedFrom and
            // CreatedTo are both inclusive bounds.
            var query = _blockRepository.TableNoTracking
                .WhereIf(request.Id.HasValue, b => b.Id == request.Id!.Value)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), b => b.Code != null && b.Code.Contains(request.Keyword!) || b.Name != null && b.Name.Contains(request.Keyword!))
                .WhereIf(request.IsActive.HasValue, b => b.IsActive == request.IsActive!.Value)
                .WhereIf(request.CreatedFrom.HasValue, b => b.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, b => b.CreatedDate <= request.CreatedTo!.Value);

            // Counted before ordering and paging, so the total covers every filtered row, not just
            // the current page.
            var totalCount = await query.CountAsync();

            // Since the switch turned null into "Id", only an empty SortBy skips ordering here.
            // The third argument is the negation of request.SortOrder.
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

            // ProjectTo runs after paging, so the database query selects only the page's rows in
            // the list DTO shape instead of loading full entities.
            var blocks = await query.PageBy(request.PageNumber, request.PageSize)
                .ProjectTo<GetBlockListResDto>(_mapper.ConfigurationProvider)
                .ToListAsync();
            result.Items = blocks;

            // Built from the page number, the pre-paging total and the page size.
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize);

            _logger.LogInformation($"{nameof(GetBlocksAsync)} Method Executed");

            return new Response<ResponseListDto<GetBlockListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<byte[]>> DownloadBlockReportAsync(BlockReportRequestDto request)
        {
            _logger.LogInformation($"{nameof(DownloadBlockReportAsync)} Method Running");

            // Unlike the list, there is no Id filter and no paging, and the order is fixed by
            // SortOrder then Name. StreetCount is the size of BlockStreets, or 0 when that
            // navigation is null.
            var reportData = await _blockRepository.TableNoTracking
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), b => b.Code != null && b.Code.Contains(request.Keyword!) || b.Name != null && b.Name.Contains(request.Keyword!))
                .WhereIf(request.IsActive.HasValue, b => b.IsActive == request.IsActive!.Value)
                .WhereIf(request.CreatedFrom.HasValue, b => b.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, b => b.CreatedDate <= request.CreatedTo!.Value)
                .OrderBy(b => b.SortOrder)
                .ThenBy(b => b.Name)
                .Select(b => new BlockListingReportItemDto
                {
                    Id = b.Id,
                    Code = b.Code,
                    Name = b.Name,
                    SortOrder = b.SortOrder,
                    IsActive = b.IsActive,
                    StreetCount = b.BlockStreets != null ? b.BlockStreets.Count : 0,
                    CreatedDate = b.CreatedDate,
                    CreatedBy = b.CreatedBy,
                    ModifiedDate = b.ModifiedDate,
                    ModifiedBy = b.ModifiedBy
                })
                .ToListAsync();

            // A null Format falls back to "pdf", and every value is trimmed and upper-cased, so "
            // pdf " becomes "PDF".
            var format = (request.Format ?? "pdf").Trim().ToUpperInvariant();
            // The renderer receives the template path, the name "BlockListing", the rows and the
            // normalised format.
            var fileBytes = _reportRenderer.RenderReport("Esm/BlockListing.rdlc", "BlockListing", reportData, format);

            _logger.LogInformation($"{nameof(DownloadBlockReportAsync)} Method Executed");

            return new Response<byte[]>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = fileBytes
            };
        }


        public async Task<Response<bool>> UpdateBlockAsync(long id, UpdateBlockReqDto request)
        {
            _logger.LogInformation($"{nameof(UpdateBlockAsync)} Method Running");

            // The loaded entity is untracked. It is later overwritten by the mapper and passed to
            // Update.
            var existingBlock = await _blockRepository.TableNoTracking.FirstOrDefaultAsync(b => b.Id == id);
            if(existingBlock is null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Check for duplicate code (excluding current block)
            if (existingBlock.Code != request.Code)
            {
                // The code lookup runs only when the code changes. It excludes this id, so keeping
                // the current code never counts as a duplicate.
                var duplicateCode = await _blockRepository.TableNoTracking.FirstOrDefaultAsync(b => b.Code == request.Code && b.Id != id);
                if (duplicateCode is not null)
                {
                    return new Response<bool>
                    {
                        IsSuccess = false,
                        Message = $"Block with code '{request.Code}' already exists.",
                        Result = false
                    };
                }
            }

            // Check for duplicate name (excluding current block)
            var duplicateNameExists = await _blockRepository.TableNoTracking.AnyAsync(b => b.Name == request.Name && b.Id != id);
            if (duplicateNameExists)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = $"Block with name '{request.Name}' already exists.",
                    Result = false
                };
            }

            // The request is mapped onto the loaded instance instead of a new entity, and that
            // same instance goes to Update.
            _mapper.Map(request, existingBlock);
            await _blockRepository.Update(existingBlock);

            _logger.LogInformation($"{nameof(UpdateBlockAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        public async Task<Response<bool>> DeleteBlockAsync(long id)
        {
            _logger.LogInformation($"{nameof(DeleteBlockAsync)} Method Running");

            // A block must exist before Delete is called. Otherwise "Not Found" is returned with
            // Result false.
            var block = await _blockRepository.TableNoTracking.FirstOrDefaultAsync(b => b.Id == id);
            if(block is null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _blockRepository.Delete(block);

            _logger.LogInformation($"{nameof(DeleteBlockAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
