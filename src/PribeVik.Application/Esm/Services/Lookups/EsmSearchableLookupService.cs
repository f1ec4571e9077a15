/*
 * Serves short, searchable option lists for plot files, blocks, block streets and payment plans,
 * each from its own injected repository. Every method follows one path: an optional text filter on
 * a few nullable columns, a fixed sort, a page size clamped to 1..100, a projection to a small
 * DTO, then a success Response around the list. The methods share no state beyond the repositories
 * and logger, so they can be called in any order.
 */
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.Lookups;

public class EsmSearchableLookupService(
    IRepository<PlotFile> plotFileRepository,
    IRepository<Block> blockRepository,
    IRepository<BlockStreet> blockStreetRepository,
    IRepository<PaymentPlanConfig> paymentPlanConfigRepository,
    ILogger<EsmSearchableLookupService> logger) : IEsmSearchableLookupService
{
    private readonly IRepository<PlotFile> _plotFileRepository = plotFileRepository;
    private readonly IRepository<Block> _blockRepository = blockRepository;
    private readonly IRepository<BlockStreet> _blockStreetRepository = blockStreetRepository;
    private readonly IRepository<PaymentPlanConfig> _paymentPlanConfigRepository = paymentPlanConfigRepository;
    private readonly ILogger<EsmSearchableLookupService> _logger = logger;

    /// <summary>
    /// Search matches ApplicationFormNo or Notes, but only Id and ApplicationFormNo are returned,
    /// so a row found through its notes shows just its form number.
    /// </summary>
    public async Task<Response<List<PlotFileLookupResDto>>> GetPlotFilesLookupAsync(string? search, int pageSize = 20)
    {
        _logger.LogInformation("GetPlotFilesLookupAsync Method Running");

        // The filter goes to WhereIf with a condition true only when search holds non-whitespace
        // text, which is why search! appears inside the lambda; a null or blank search leaves the
        // filter condition false. Sorting comes before Take so a search yields the same first page
        // each time, and the size is clamped first: 0 or -5 becomes 1, 20 stays 20, 500 becomes
        // 100.
        var result = await _plotFileRepository.TableNoTracking
            .WhereIf(!string.IsNullOrWhiteSpace(search),
                p => (p.ApplicationFormNo != null && p.ApplicationFormNo.Contains(search!)) ||
                     (p.Notes != null && p.Notes.Contains(search!)))
            .OrderBy(p => p.ApplicationFormNo)
            .Take(Math.Min(Math.Max(pageSize, 1), 100))
            .Select(p => new PlotFileLookupResDto
            {
                Id = p.Id,
                ApplicationFormNo = p.ApplicationFormNo
            })
            .ToListAsync();

        _logger.LogInformation("GetPlotFilesLookupAsync Method Executed");

        // IsSuccess is true whatever the row count, so an empty list is still a success; a query
        // failure surfaces as an exception, not as a failed Response.
        return new Response<List<PlotFileLookupResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    public async Task<Response<List<BlockLookupResDto>>> GetBlocksLookupAsync(string? search, int pageSize = 20)
    {
        _logger.LogInformation("GetBlocksLookupAsync Method Running");

        // Search matches Code or Name; Name breaks ties between blocks sharing a SortOrder.
        var result = await _blockRepository.TableNoTracking
            .WhereIf(!string.IsNullOrWhiteSpace(search),
                b => (b.Code != null && b.Code.Contains(search!)) ||
                     (b.Name != null && b.Name.Contains(search!)))
            .OrderBy(b => b.SortOrder)
            .ThenBy(b => b.Name)
            .Take(Math.Min(Math.Max(pageSize, 1), 100))
            .Select(b => new BlockLookupResDto
            {
                Id = b.Id,
                Code = b.Code,
                Name = b.Name
            })
            .ToListAsync();

        _logger.LogInformation("GetBlocksLookupAsync Method Executed");

        return new Response<List<BlockLookupResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    /// <summary>
    /// blockId and search can apply together, e.g. blockId 3 with search "North" returns streets of
    /// block 3 whose own name or block's name contains that text.
    /// </summary>
    public async Task<Response<List<BlockStreetLookupResDto>>> GetBlockStreetsLookupAsync(string? search, long? blockId, int pageSize = 20)
    {
        _logger.LogInformation("GetBlockStreetsLookupAsync Method Running");

        // Ordering by BlockId keeps streets of one block together; BlockName falls back to null
        // when Block is null, so a DTO can carry a BlockId without a name.
        var result = await _blockStreetRepository.TableNoTracking
            .Include(bs => bs.Block)
            .WhereIf(blockId.HasValue, bs => bs.BlockId == blockId!.Value)
            .WhereIf(!string.IsNullOrWhiteSpace(search),
                bs => (bs.Name != null && bs.Name.Contains(search!)) ||
                      (bs.Block != null && bs.Block.Name != null && bs.Block.Name.Contains(search!)))
            .OrderBy(bs => bs.BlockId)
            .ThenBy(bs => bs.Name)
            .Take(Math.Min(Math.Max(pageSize, 1), 100))
            .Select(bs => new BlockStreetLookupResDto
            {
                Id = bs.Id,
                Name = bs.Name,
                BlockId = bs.BlockId,
                BlockName = bs.Block != null ? bs.Block.Name : null
            })
            .ToListAsync();

        _logger.LogInformation("GetBlockStreetsLookupAsync Method Executed");

        return new Response<List<BlockStreetLookupResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    /// <summary>
    /// Search also looks in Description, which is not part of the returned DTO.
    /// </summary>
    public async Task<Response<List<PaymentPlanLookupResDto>>> GetPaymentPlansLookupAsync(string? search, int pageSize = 20)
    {
        _logger.LogInformation("GetPaymentPlansLookupAsync Method Running");

        var result = await _paymentPlanConfigRepository.TableNoTracking
            .WhereIf(!string.IsNullOrWhiteSpace(search),
                p => (p.Code != null && p.Code.Contains(search!)) ||
                     (p.Name != null && p.Name.Contains(search!)) ||
                     (p.Description != null && p.Description.Contains(search!)))
            .OrderBy(p => p.Name)
            .Take(Math.Min(Math.Max(pageSize, 1), 100))
            .Select(p => new PaymentPlanLookupResDto
            {
                Id = p.Id,
                Code = p.Code,
                Name = p.Name
            })
            .ToListAsync();

        _logger.LogInformation("GetPaymentPlansLookupAsync Method Executed");

        return new Response<List<PaymentPlanLookupResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }
}
