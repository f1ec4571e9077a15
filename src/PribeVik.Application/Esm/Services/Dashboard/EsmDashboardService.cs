/*
 * Builds read-only dashboard figures for the current user's tenant from bookings, plot files,
 * blocks, streets and vouchers. Each public method reads the tenant id from the current-user
 * service and runs no-tracking queries that skip soft-deleted rows. It then shapes the rows into a
 * DTO and returns it in a Response marked successful. The outputs are headline counts, three
 * pie-chart breakdowns of plot files, and a monthly schedule of upcoming voucher amounts with a
 * running total. No state is kept between calls beyond the injected dependencies.
 */
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dashboard.Dto;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.Dashboard;

public class EsmDashboardService : IEsmDashboardService
{
    /// <summary>
    /// Only the TableNoTracking query of each repository is used here, so nothing read by this
    /// service is tracked for saving.
    /// </summary>
    private readonly IRepository<Booking> _bookingRepository;
    private readonly IRepository<PlotFile> _plotFileRepository;
    private readonly IRepository<Block> _blockRepository;
    private readonly IRepository<BlockStreet> _blockStreetRepository;
    private readonly IRepository<Voucher> _voucherRepository;
    private readonly ICurrentUserService _currentUserService;
    private readonly ILogger<EsmDashboardService> _logger;

    public EsmDashboardService(
        IRepository<Booking> bookingRepository,
        IRepository<PlotFile> plotFileRepository,
        IRepository<Block> blockRepository,
        IRepository<BlockStreet> blockStreetRepository,
        IRepository<Voucher> voucherRepository,
        ICurrentUserService currentUserService,
        ILogger<EsmDashboardService> logger)
    {
        _bookingRepository = bookingRepository;
        _plotFileRepository = plotFileRepository;
        _blockRepository = blockRepository;
        _blockStreetRepository = blockStreetRepository;
        _voucherRepository = voucherRepository;
        _currentUserService = currentUserService;
        _logger = logger;
    }

    public async Task<Response<EsmDashboardCountsDto>> GetDashboardCountsAsync()
    {
        _logger.LogInformation("GetDashboardCountsAsync Method Running");

        // Every query in this method filters on this tenant id itself, together with the IsDeleted
        // flag.
        var tenantId = _currentUserService.TenantId;

        // The four counts run one after another as separate queries, so they are not a single
        // snapshot if data changes between them.
        var totalBookings = await _bookingRepository.TableNoTracking
            .Where(b => b.TenantId == tenantId && !b.IsDeleted)
            .CountAsync();

        var totalFiles = await _plotFileRepository.TableNoTracking
            .Where(p => p.TenantId == tenantId && !p.IsDeleted)
            .CountAsync();

        var totalStreets = await _blockStreetRepository.TableNoTracking
            .Where(s => s.TenantId == tenantId && !s.IsDeleted)
            .CountAsync();

        var totalBlocks = await _blockRepository.TableNoTracking
            .Where(b => b.TenantId == tenantId && !b.IsDeleted)
            .CountAsync();

        var result = new EsmDashboardCountsDto
        {
            TotalBookings = totalBookings,
            TotalFiles = totalFiles,
            TotalStreets = totalStreets,
            TotalBlocks = totalBlocks,
            LastUpdated = DateTime.UtcNow
        };

        _logger.LogInformation("GetDashboardCountsAsync Method Executed");

        return new Response<EsmDashboardCountsDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    public async Task<Response<EsmDashboardPieChartsDto>> GetDashboardPieChartsAsync()
    {
        _logger.LogInformation("GetDashboardPieChartsAsync Method Running");

        var tenantId = _currentUserService.TenantId;

        // Groups files by the block of their street; a file with no street gets a null key, cast
        // to long? so both branches share a type, and it later becomes the Unassigned slice.
        var byBlockRaw = await _plotFileRepository.TableNoTracking
            .Where(p => p.TenantId == tenantId && !p.IsDeleted)
            .GroupBy(p => p.BlockStreetId == null ? (long?)null : p.BlockStreet.BlockId)
            .Select(g => new { BlockId = g.Key, Count = g.Count() })
            .ToListAsync();

        // Skipping the name lookup when no group has a block saves a database round trip.
        var blockIds = byBlockRaw.Where(x => x.BlockId.HasValue).Select(x => x.BlockId!.Value).Distinct().ToList();
        Dictionary<long, string> blockNames;
        if (blockIds.Count > 0)
        {
            // The lookup is keyed only by ids taken from this tenant's files; a null block name
            // falls back to the id as text.
            blockNames = await _blockRepository.TableNoTracking
                .Where(b => blockIds.Contains(b.Id))
                .Select(b => new { b.Id, b.Name })
                .ToDictionaryAsync(b => b.Id, b => b.Name ?? b.Id.ToString());
        }
        else
        {
            blockNames = new Dictionary<long, string>();
        }

        var byBlock = byBlockRaw
            .Select(x => new PieChartSliceDto
            {
                Id = x.BlockId,
                Label = x.BlockId.HasValue ? blockNames.GetValueOrDefault(x.BlockId.Value) ?? "Block" : "Unassigned",
                Count = x.Count
            })
            .OrderByDescending(x => x.Count)
            .ToList();

        // Grouping on both id and name keeps them paired in one query; a null use-type name
        // becomes an empty label.
        var byPlotUseType = await _plotFileRepository.TableNoTracking
            .Where(p => p.TenantId == tenantId && !p.IsDeleted)
            .GroupBy(p => new { p.PlotUseTypeId, p.PlotUseType.Name })
            .Select(g => new PieChartSliceDto
            {
                Id = g.Key.PlotUseTypeId,
                Label = g.Key.Name ?? "",
                Count = g.Count()
            })
            .OrderByDescending(x => x.Count)
            .ToListAsync();

        var byPlotFileStatus = await _plotFileRepository.TableNoTracking
            .Where(p => p.TenantId == tenantId && !p.IsDeleted)
            .GroupBy(p => new { p.StatusId, p.Status.Name })
            .Select(g => new PieChartSliceDto
            {
                Id = g.Key.StatusId,
                Label = g.Key.Name ?? "",
                Count = g.Count()
            })
            .OrderByDescending(x => x.Count)
            .ToListAsync();

        var result = new EsmDashboardPieChartsDto
        {
            ByBlock = byBlock,
            ByPlotUseType = byPlotUseType,
            ByPlotFileStatus = byPlotFileStatus
        };

        _logger.LogInformation("GetDashboardPieChartsAsync Method Executed");

        return new Response<EsmDashboardPieChartsDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    public async Task<Response<UpcomingInstallmentsChartDto>> GetUpcomingInstallmentsChartAsync()
    {
        _logger.LogInformation("GetUpcomingInstallmentsChartAsync Method Running");

        var tenantId = _currentUserService.TenantId;
        // Truncating to midnight UTC keeps vouchers due earlier today in the result.
        var today = DateTime.UtcNow.Date;

        // Only due date and amount are fetched; grouping by month is done in memory afterwards.
        var vouchers = await _voucherRepository.TableNoTracking
            .Where(v => v.TenantId == tenantId && !v.IsDeleted && v.DueDate >= today)
            .OrderBy(v => v.DueDate)
            .Select(v => new { v.DueDate, v.Amount })
            .ToListAsync();

        var byPeriod = vouchers
            .GroupBy(v => v.DueDate.Year * 100 + v.DueDate.Month)
            .OrderBy(g => g.Key)
            .Select(g =>
            {
                var ym = g.Key;
                // Splits the key back apart, with ym / 100 as the year and ym % 100 as the month,
                // to label the first day of that month as a short month name and year.
                var label = new DateTime(ym / 100, ym % 100, 1).ToString("MMM yyyy");
                return (ym, label, Amount: g.Sum(x => x.Amount), VoucherCount: g.Count());
            })
            .ToList();

        // The lambda below adds to this captured total as it runs, and ToList runs it once in key
        // order; amounts 100, 50 and 25 give cumulative values 100, 150 and 175.
        var cumulative = 0m;
        var periods = byPeriod.Select(p =>
        {
            cumulative += p.Amount;
            return new UpcomingInstallmentPeriodDto
            {
                Label = p.label,
                YearMonth = p.ym,
                Amount = p.Amount,
                VoucherCount = p.VoucherCount,
                CumulativeAmount = cumulative
            };
        }).ToList();

        // Periods is empty when no voucher is due today or later, and months with no vouchers have
        // no entry.
        var result = new UpcomingInstallmentsChartDto
        {
            Periods = periods,
            LastUpdated = DateTime.UtcNow
        };

        _logger.LogInformation("GetUpcomingInstallmentsChartAsync Method Executed");

        return new Response<UpcomingInstallmentsChartDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }
}
