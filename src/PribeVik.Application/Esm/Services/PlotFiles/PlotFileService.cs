/*
 * Manages plot file records: creating, reading, listing with filters and paging, rendering a
 * listing report, updating, deleting, reserving or releasing, and listing a customer's booked plot
 * files with voucher totals. Create and update both call ResolveActiveBasePriceRuleAsync, which
 * requires exactly one active base price rule for the chosen size and use type. Both then write
 * the plot file's feature rows from a deduplicated set of positive ids. Reserve and release share
 * ValidatePlotFileIdsForReserveReleaseAsync, which rejects empty input, unknown ids and booked
 * plot files before any status changes. Reads go through TableNoTracking, so writes hand detached
 * entities to the repository, and failures come back as a Response with IsSuccess false instead of
 * an exception.
 */
#nullable disable
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Constants;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
namespace PribeVik.Application.Esm.Services.PlotFiles
{
/// <summary>
/// Each public method logs when it starts and returns its outcome in a Response wrapper.
/// Business-rule failures such as not found, duplicates or blocked deletes are reported through
/// IsSuccess and Message.
/// </summary>
public class PlotFileService : IPlotFileService
{
/// <summary>
/// Plot file repository used by every public method; its TableNoTracking queries return entities
/// that are later passed back to Update or Delete.
/// </summary>
private readonly IRepository<PlotFile> _plotFileRepository;
private readonly IRepository<PlotFeatures> _plotFeaturesRepository;
private readonly IRepository<BasePriceRule> _basePriceRuleRepository;
private readonly IRepository<PlotFileUserAllocation> _plotFileUserAllocationRepository;
/// <summary>
/// Statuses are found here by Name, "Reserved" or "Available", and only an active row counts.
/// </summary>
private readonly IRepository<PlotFileStatus> _plotFileStatusRepository;
/// <summary>
/// The four request repositories below are read only by DeletePlotFileAsync to look for pending
/// requests that block a delete.
/// </summary>
private readonly IRepository<PlotFileTransferRequest> _plotFileTransferRequestRepository;
private readonly IRepository<PlotFileDiscountRequest> _plotFileDiscountRequestRepository;
private readonly IRepository<PlotFileMergeRequest> _plotFileMergeRequestRepository;
private readonly IRepository<PlotFileRefundRequest> _plotFileRefundRequestRepository;
private readonly ICurrentUserService _currentUserService;
private readonly ILogger<PlotFileService> _logger;
private readonly IMapper _mapper;
private readonly IReportRenderer _reportRenderer;

/// <summary>
/// Only stores the injected dependencies; no queries run until a method is called.
/// </summary>
public PlotFileService(
    IRepository<PlotFile> plotFileRepository,
    IRepository<PlotFeatures> plotFeaturesRepository,
    IRepository<BasePriceRule> basePriceRuleRepository,
    IRepository<PlotFileUserAllocation> plotFileUserAllocationRepository,
    IRepository<PlotFileStatus> plotFileStatusRepository,
    IRepository<PlotFileTransferRequest> plotFileTransferRequestRepository,
    IRepository<PlotFileDiscountRequest> plotFileDiscountRequestRepository,
    IRepository<PlotFileMergeRequest> plotFileMergeRequestRepository,
    IRepository<PlotFileRefundRequest> plotFileRefundRequestRepository,
    ICurrentUserService currentUserService,
    ILogger<PlotFileService> logger,
    IMapper mapper,
    IReportRenderer reportRenderer)
{
    _plotFileRepository = plotFileRepository;
    _plotFeaturesRepository = plotFeaturesRepository;
    _basePriceRuleRepository = basePriceRuleRepository;
    _plotFileUserAllocationRepository = plotFileUserAllocationRepository;
    _plotFileStatusRepository = plotFileStatusRepository;
    _plotFileTransferRequestRepository = plotFileTransferRequestRepository;
    _plotFileDiscountRequestRepository = plotFileDiscountRequestRepository;
    _plotFileMergeRequestRepository = plotFileMergeRequestRepository;
    _plotFileRefundRequestRepository = plotFileRefundRequestRepository;
    _currentUserService = currentUserService;
    _logger = logger;
    _mapper = mapper;
    _reportRenderer = reportRenderer;
}

/// <summary>
/// Rejects a duplicate ApplicationFormNo and requires a single active base price rule. It then
/// saves the plot file and its feature rows, and returns the saved record re-read with feature
/// types loaded.
/// </summary>
public async Task<Response<CreatePlotFileResDto>> CreatePlotFileAsync(CreatePlotFileReqDto request)
{
    _logger.LogInformation($"{nameof(CreatePlotFileAsync)} Method Running");

    // The uniqueness check compares the form number exactly, so two files can differ only by case
    // or spacing if the database collation allows it.
    var existingPlotFile = await _plotFileRepository.TableNoTracking
        .FirstOrDefaultAsync(p => p.ApplicationFormNo == request.ApplicationFormNo);

    if (existingPlotFile != null)
    {
        return new Response<CreatePlotFileResDto>
        {
            IsSuccess = false,
            Message = $"Plot file with application form number '{request.ApplicationFormNo}' already exists.",
            Result = null
        };
    }

    // Resolved before anything is written, so a missing or ambiguous rule leaves no plot file or
    // feature rows behind.
    var (basePriceRule, error) = await ResolveActiveBasePriceRuleAsync(request.PlotSizeId, request.PlotUseTypeId);
    if (error != null)
    {
        return new Response<CreatePlotFileResDto>
        {
            IsSuccess = false,
            Message = error,
            Result = null
        };
    }

    var plotFile = _mapper.Map<PlotFile>(request);
    // Whatever the mapping produced, the stored rule id is replaced with the single active rule
    // that was just resolved.
    plotFile.BasePriceRuleId = basePriceRule.Id;
    // The feature rows built below take plotFile.Id, so they are created only after this Add.
    await _plotFileRepository.Add(plotFile);

    // Non-positive ids and repeats are dropped. For example, [3, 0, 3, -1, 5] becomes [3, 5], and
    // a null list becomes empty, so no feature rows are added.
    var featureTypeIds = request.FeatureTypeIds?
        .Where(id => id > 0)
        .Distinct()
        .ToList() ?? [];

    if (featureTypeIds.Count > 0)
    {
        var plotFeatures = featureTypeIds.Select(featureTypeId => new PlotFeatures
        {
            PlotFileId = plotFile.Id,
            FeatureTypeId = featureTypeId,
            IsActive = true
        }).ToList();

        await _plotFeaturesRepository.Add(plotFeatures);
    }

    // Re-read with PlotFeatures and FeatureType so the response carries feature details that the
    // mapped request entity lacks.
    var createdPlotFile = await _plotFileRepository.TableNoTracking
        .Include(p => p.PlotFeatures)
            .ThenInclude(pf => pf.FeatureType)
        .FirstOrDefaultAsync(p => p.Id == plotFile.Id);

    _logger.LogInformation($"{nameof(CreatePlotFileAsync)} Method Executed - Plot file created with ID: {plotFile.Id}");
    return new Response<CreatePlotFileResDto>
    {
        IsSuccess = true,
        Message = "Created Successfully",
        Result = _mapper.Map<CreatePlotFileResDto>(createdPlotFile)
    };
}

/// <summary>
/// Loads one plot file with its status, location, size, use type, pricing rules, features and
/// booking graph, and returns "Not Found" when the id does not exist.
/// </summary>
public async Task<Response<GetPlotFileResDto>> GetPlotFileByIdAsync(long id)
{
    _logger.LogInformation($"{nameof(GetPlotFileByIdAsync)} Method Running");

    var plotFile = await _plotFileRepository.TableNoTracking
        .Include(p => p.Status)
        .Include(p => p.BlockStreet)
            .ThenInclude(bs => bs.Block)
        .Include(p => p.PlotSize)
        .Include(p => p.PlotUseType)
        .Include(p => p.BasePriceRule)
        .Include(p => p.PlotFeatures)
            .ThenInclude(pf => pf.FeatureType)
            .ThenInclude(ft => ft.PremiumRules)
            .ThenInclude(pr => pr.PremiumMode)
        .Include(p => p.Booking)
            .ThenInclude(b => b.BookingStatus)
        .Include(p => p.Booking)
            .ThenInclude(b => b.PaymentPlan)
        .Include(p => p.Booking)
            .ThenInclude(b => b.Ownerships)
            .ThenInclude(o => o.Customer)
        .FirstOrDefaultAsync(p => p.Id == id);

    if (plotFile is null)
    {
        return new Response<GetPlotFileResDto>
        {
            IsSuccess = false,
            Message = "Not Found",
            Result = null
        };
    }

    // The name fields are set after mapping and are null when their navigation is absent; for
    // example, a BlockStreet without a Block gives a null BlockName.
    var res = _mapper.Map<GetPlotFileResDto>(plotFile);
    res.StatusName = plotFile.Status?.Name;
    res.PlotSizeName = plotFile.PlotSize?.Name;
    res.PlotUseTypeName = plotFile.PlotUseType?.Name;
    res.BlockName = plotFile.BlockStreet?.Block?.Name;

    return new Response<GetPlotFileResDto>
    {
        IsSuccess = true,
        Message = "Fectched Successfully",
        Result = res
    };
}

/// <summary>
/// Builds a filtered query, optionally limits it to plot files allocated to the current user, then
/// counts, sorts, pages and maps the results.
/// </summary>
public async Task<Response<ResponseListDto<GetPlotFileListResDto>>> GetPlotFilesAsync(GetPlotFileListReqDto request)
{
    _logger.LogInformation($"{nameof(GetPlotFilesAsync)} Method Running");

    // Known names map to themselves, and "CreatedAt" is an alias for "CreatedDate". Any other
    // value passes through unchanged, and null becomes "Id". An empty string stays empty, so the
    // sort step below skips ordering for it.
    request.SortBy = request.SortBy switch
    {
        "ApplicationFormNo" => "ApplicationFormNo",
        "CreatedDate" => "CreatedDate",
        "CreatedAt" => "CreatedDate",
        "IsActive" => "IsActive",
        _ => request.SortBy ?? "Id"
    };

    var responseData = new ResponseListDto<GetPlotFileListResDto>();

    // Each WhereIf filter depends on its request field being set. Keyword matches a substring of
    // ApplicationFormNo or Notes, and CreatedFrom and CreatedTo are both inclusive bounds on
    // CreatedDate.
    var query = _plotFileRepository.TableNoTracking
        .Include(p => p.Status)
        .Include(p => p.BlockStreet)
            .ThenInclude(bs => bs.Block)
        .Include(p => p.Land)
        .Include(p => p.PlotSize)
            .ThenInclude(ps => ps.BasePriceRules)
        .Include(p => p.PlotUseType)
        .Include(p => p.BasePriceRule)
        .Include(p => p.PlotFeatures)
            .ThenInclude(pf => pf.FeatureType)
            .ThenInclude(ft => ft.PremiumRules)
            .ThenInclude(pr => pr.PremiumMode)
        .Include(p => p.Booking)
            .ThenInclude(b => b.BookingStatus)
        .Include(p => p.Booking)
            .ThenInclude(b => b.PaymentPlan)
        .Include(p => p.Booking)
            .ThenInclude(b => b.Ownerships)
            .ThenInclude(o => o.Customer)
        .WhereIf(request.Id.HasValue, p => p.Id == request.Id!.Value)
        .WhereIf(!string.IsNullOrEmpty(request.Keyword), p =>
            (p.ApplicationFormNo != null && p.ApplicationFormNo.Contains(request.Keyword!)) ||
            (p.Notes != null && p.Notes.Contains(request.Keyword!)))
        .WhereIf(request.IsActive.HasValue, p => p.IsActive == request.IsActive!.Value)
        .WhereIf(request.StatusId.HasValue, p => p.StatusId == request.StatusId!.Value)
        .WhereIf(request.PlotSizeId.HasValue, p => p.PlotSizeId == request.PlotSizeId!.Value)
        .WhereIf(request.PlotUseTypeId.HasValue, p => p.PlotUseTypeId == request.PlotUseTypeId!.Value)
        .WhereIf(request.CreatedFrom.HasValue, p => p.CreatedDate >= request.CreatedFrom!.Value)
        .WhereIf(request.CreatedTo.HasValue, p => p.CreatedDate <= request.CreatedTo!.Value);

    // Allocation ids are fetched first, only from active allocations of the current user, and then
    // used as a Contains filter. A user with no active allocations gets an empty page and a total
    // of 0.
    if (request.OnlyAllocatedToCurrentUser)
    {
        var allocatedPlotFileIds = await _plotFileUserAllocationRepository.TableNoTracking
            .Where(a => a.UserId == _currentUserService.UserId && a.IsActive)
            .Select(a => a.PlotFileId)
            .Distinct()
            .ToListAsync();

        query = query.Where(p => allocatedPlotFileIds.Contains(p.Id));
    }

    // Counted after all filters but before sorting and paging, so totalCount is the size of the
    // whole filtered set, not just one page.
    var totalCount = await query.CountAsync();

    // SortOrder is negated before it is passed on, so its meaning is reversed relative to the
    // third argument of OrderByIf.
    query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

    var plotFiles = await query.PageBy(request.PageNumber, request.PageSize).ToListAsync();

    responseData.Items = _mapper.Map<List<GetPlotFileListResDto>>(plotFiles);
    // Pagination info is built from the same page number and size used for PageBy, together with
    // the total counted before paging.
    responseData.PaginationInfo = PaginationHelper.CreatePaginationResponse(
        request.PageNumber,
        totalCount,
        request.PageSize,
        "");

    _logger.LogInformation($"{nameof(GetPlotFilesAsync)} Method Executed");
    return new Response<ResponseListDto<GetPlotFileListResDto>>
    {
        IsSuccess = true,
        Message = "Fectched Successfully",
        Result = responseData
    };
}

        /// <summary>
        /// Generates the plot-file listing report in the requested format (PDF by default)
        /// and returns its bytes.
        /// </summary>
        public async Task<Response<byte[]>> DownloadPlotFileReportAsync(PlotFileReportRequestDto request)
        {
            _logger.LogInformation($"{nameof(DownloadPlotFileReportAsync)} Method Running");

            // Filters as in GetPlotFilesAsync, without the Id and allocation filters or paging.
            var query = _plotFileRepository.TableNoTracking
                .Include(p => p.Status)
                .Include(p => p.BlockStreet)
                    .ThenInclude(bs => bs.Block)
                .Include(p => p.Land)
                .Include(p => p.PlotSize)
                    .ThenInclude(ps => ps.BasePriceRules)
                .Include(p => p.PlotUseType)
                .Include(p => p.BasePriceRule)
                .Include(p => p.PlotFeatures)
                    .ThenInclude(pf => pf.FeatureType)
                    .ThenInclude(ft => ft.PremiumRules)
                    .ThenInclude(pr => pr.PremiumMode)
                .Include(p => p.Booking)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), p =>
                    (p.ApplicationFormNo != null && p.ApplicationFormNo.Contains(request.Keyword!)) ||
                    (p.Notes != null && p.Notes.Contains(request.Keyword!)))
                .WhereIf(request.IsActive.HasValue, p => p.IsActive == request.IsActive!.Value)
                .WhereIf(request.StatusId.HasValue, p => p.StatusId == request.StatusId!.Value)
                .WhereIf(request.PlotSizeId.HasValue, p => p.PlotSizeId == request.PlotSizeId!.Value)
                .WhereIf(request.PlotUseTypeId.HasValue, p => p.PlotUseTypeId == request.PlotUseTypeId!.Value)
                .WhereIf(request.CreatedFrom.HasValue, p => p.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, p => p.CreatedDate <= request.CreatedTo!.Value);

            // Sorted by ApplicationFormNo with no paging, so every matching plot file and its
            // included graph is loaded into memory for the report.
            var plotFiles = await query.OrderBy(p => p.ApplicationFormNo).ToListAsync();

            // Holds the computed prices per plot file id for GetReportPricing during this one
            // report build.
            var cache = new Dictionary<long, (decimal basePrice, decimal totalPrice)>();
            var items = new List<PlotFileListingReportItemDto>();

            foreach (var p in plotFiles)
            {
                var (basePrice, totalPrice) = GetReportPricing(p, cache);

                // Names are joined with ", ", and features whose FeatureType did not load are
                // skipped; a plot file with an empty feature list gets an empty string.
                var featureNames = p.PlotFeatures != null
                    ? string.Join(", ", p.PlotFeatures.Where(f => f.FeatureType != null).Select(f => f.FeatureType!.Name))
                    : null;

                items.Add(new PlotFileListingReportItemDto
                {
                    ApplicationFormNo = p.ApplicationFormNo,
                    Notes = p.Notes ?? string.Empty,
                    StatusName = p.Status?.Name,
                    BlockStreetName = p.BlockStreet?.Name,
                    BlockName = p.BlockStreet?.Block?.Name,
                    LandName = p.Land?.Name,
                    PlotSizeName = p.PlotSize?.Name,
                    PlotUseTypeName = p.PlotUseType?.Name,
                    IsActive = p.IsActive,
                    BasePrice = basePrice,
                    TotalPrice = totalPrice,
                    FeatureNames = featureNames,
                    HasBooking = p.Booking != null,
                    BookingNo = p.Booking?.BookingNo
                });
            }

            // A null Format defaults to PDF, and input is trimmed and upper-cased before
            // rendering, so " excel " reaches the renderer as "EXCEL".
            var format = (request.Format ?? "pdf").Trim().ToUpperInvariant();
            // Renders the listing items with the report definition path and dataset name given
            // here.
            var fileBytes = _reportRenderer.RenderReport("Esm/PlotFileListing.rdlc", "PlotFileListing", items, format);

            _logger.LogInformation($"{nameof(DownloadPlotFileReportAsync)} Method Executed");

            return new Response<byte[]>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = fileBytes
            };
        }

        /// <summary>
        /// Base price comes from the plot file's BasePriceRule or, failing that, the active
        /// BasePriceRule for its PlotSize + PlotUseType. Total adds, per feature, the first
        /// matching active premium as percent or amount. Results are cached by plot file id.
        /// </summary>
        private static (decimal basePrice, decimal totalPrice) GetReportPricing(
            PlotFile p, Dictionary<long, (decimal basePrice, decimal totalPrice)> cache)
        {
            // A cached plot file id returns its earlier pair without recomputing anything.
            if (cache.TryGetValue(p.Id, out var cached))
                return cached;

            // Falls back to the first active size rule for the same use type, then to 0. For
            // example, with no assigned rule and no matching active rule, the base price is 0, so
            // percent premiums add nothing.
            var basePrice = p.BasePriceRule?.BasePrice
                ?? p.PlotSize?.BasePriceRules?.FirstOrDefault(r => r.IsActive && r.PlotUseTypeId == p.PlotUseTypeId)?.BasePrice
                ?? 0m;

            decimal premiumAmount = 0m;
            if (p.PlotFeatures != null)
            {
                foreach (var pf in p.PlotFeatures)
                {
                    // When several active rules fit, the order of PremiumRules decides which one
                    // is taken. A rule with no AppliesToPlotUseTypeId applies to every use type.
                    var premiumRule = pf.FeatureType?.PremiumRules?.FirstOrDefault(r =>
                        r.IsActive
                        && (r.AppliesToPlotUseTypeId == null || r.AppliesToPlotUseTypeId == p.PlotUseTypeId));
                    if (premiumRule != null)
                    {
                        // The mode counts as percent when its name contains "Percent" in any case;
                        // any other mode, including a missing one, is treated as a fixed amount.
                        var isPercent = premiumRule.PremiumMode?.Name?.Contains("Percent", StringComparison.OrdinalIgnoreCase) == true;
                        // Worked case: base 1,000,000 with a 10 percent rule adds 100,000, and a
                        // further fixed rule of 50,000 adds 50,000, giving a total of 1,150,000.
                        premiumAmount += isPercent ? basePrice * premiumRule.Value / 100m : premiumRule.Value;
                    }
                }
            }

            var totalPrice = basePrice + premiumAmount;
            cache[p.Id] = (basePrice, totalPrice);
            return (basePrice, totalPrice);
        }

/// <summary>
/// Validates existence, form-number uniqueness and the base price rule before writing anything. It
/// then updates the plot file and replaces its whole feature set.
/// </summary>
public async Task<Response<bool>> UpdatePlotFileAsync(long id, UpdatePlotFileReqDto request)
{
    _logger.LogInformation($"{nameof(UpdatePlotFileAsync)} Method Running");

    var existingPlotFile = await _plotFileRepository.TableNoTracking
        .FirstOrDefaultAsync(p => p.Id == id);

    if (existingPlotFile is null)
    {
        return new Response<bool>
        {
            IsSuccess = false,
            Message = "Not Found",
            Result = false
        };
    }

    // The duplicate query runs only when the form number changes, and it excludes this record so
    // an unchanged number never conflicts with itself.
    if (existingPlotFile.ApplicationFormNo != request.ApplicationFormNo)
    {
        var duplicatePlotFile = await _plotFileRepository.TableNoTracking
            .FirstOrDefaultAsync(p => p.ApplicationFormNo == request.ApplicationFormNo && p.Id != id);

        if (duplicatePlotFile != null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = $"Plot file with application form number '{request.ApplicationFormNo}' already exists.",
                Result = false
            };
        }
    }

    // As in create, the rule is checked before any write, so a failed lookup leaves the stored
    // plot file and features untouched.
    var (basePriceRule, error) = await ResolveActiveBasePriceRuleAsync(request.PlotSizeId, request.PlotUseTypeId);
    if (error != null)
    {
        return new Response<bool>
        {
            IsSuccess = false,
            Message = error,
            Result = false
        };
    }

    // Request values are mapped onto the untracked entity loaded above, and the resolved rule id
    // then overrides anything the mapping set.
    _mapper.Map(request, existingPlotFile);
    existingPlotFile.BasePriceRuleId = basePriceRule.Id;
    await _plotFileRepository.Update(existingPlotFile);

    // All existing feature rows are deleted and then re-added from the request, so the request's
    // list fully replaces the old set; an empty or null list leaves the plot file with no
    // features.
    var existingPlotFeatures = await _plotFeaturesRepository.TableNoTracking
        .Where(pf => pf.PlotFileId == id)
        .ToListAsync();
    if (existingPlotFeatures.Count > 0)
    {
        await _plotFeaturesRepository.Delete(existingPlotFeatures);
    }

    var featureTypeIds = request.FeatureTypeIds?
        .Where(featureId => featureId > 0)
        .Distinct()
        .ToList() ?? [];

    if (featureTypeIds.Count > 0)
    {
        var plotFeatures = featureTypeIds.Select(featureTypeId => new PlotFeatures
        {
            PlotFileId = id,
            FeatureTypeId = featureTypeId,
            IsActive = true
        }).ToList();

        await _plotFeaturesRepository.Add(plotFeatures);
    }

    _logger.LogInformation($"{nameof(UpdatePlotFileAsync)} Method Executed");
    return new Response<bool>
    {
        IsSuccess = true,
        Message = "Updated Successfully",
        Result = true
    };
}

/// <summary>
/// Deletes a plot file only when it has no booking and no pending transfer, discount, refund or
/// merge request against it.
/// </summary>
public async Task<Response<bool>> DeletePlotFileAsync(long id)
{
    _logger.LogInformation($"{nameof(DeletePlotFileAsync)} Method Running");

    var plotFile = await _plotFileRepository.TableNoTracking
        .Include(p => p.Booking)
        .FirstOrDefaultAsync(p => p.Id == id);

    if (plotFile is null)
    {
        return new Response<bool>
        {
            IsSuccess = false,
            Message = "Not Found",
            Result = false
        };
    }

    // A booking blocks the delete outright; the booking has to be removed or cancelled first.
    if (plotFile.Booking != null)
    {
        return new Response<bool>
        {
            IsSuccess = false,
            Message = "Cannot delete plot file that has an associated booking. Remove or cancel the booking first.",
            Result = false
        };
    }

    var hasPendingTransfer = await _plotFileTransferRequestRepository.TableNoTracking
        .AnyAsync(r => r.PlotFileId == id && r.Status == PlotFileRequestStatus.Pending);
    var hasPendingDiscount = await _plotFileDiscountRequestRepository.TableNoTracking
        .AnyAsync(r => r.PlotFileId == id && r.Status == PlotFileRequestStatus.Pending);
    var hasPendingRefund = await _plotFileRefundRequestRepository.TableNoTracking
        .AnyAsync(r => r.PlotFileId == id && r.Status == PlotFileRequestStatus.Pending);
    // Merge requests are checked on both sides, so a pending merge blocks deleting either the
    // source or the target plot file.
    var hasPendingMerge = await _plotFileMergeRequestRepository.TableNoTracking
        .AnyAsync(r => r.Status == PlotFileRequestStatus.Pending
                       && (r.MergeFromPlotFileId == id || r.MergeToPlotFileId == id));

    if (hasPendingTransfer || hasPendingDiscount || hasPendingRefund || hasPendingMerge)
    {
        return new Response<bool>
        {
            IsSuccess = false,
            Message = "Cannot delete this plot file. One or more pending request(s) exist against it. Approve or reject the request(s) first.",
            Result = false
        };
    }

    // Runs only after every check has passed, using the entity loaded with its booking.
    await _plotFileRepository.Delete(plotFile);

    _logger.LogInformation($"{nameof(DeletePlotFileAsync)} Method Executed");
    return new Response<bool>
    {
        IsSuccess = true,
        Message = "Deleted Successfully",
        Result = true
    };
}

/// <summary>
/// Sets the supplied plot files to "Reserved". Plot files that have a booking are rejected.
/// </summary>
public async Task<Response<bool>> ReservePlotFilesAsync(IList<long> plotFileIds)
{
    _logger.LogInformation($"{nameof(ReservePlotFilesAsync)} Method Running");

    // Validation covers empty input, unknown ids and booked plot files. If any id fails, nothing
    // is changed.
    var validationError = await ValidatePlotFileIdsForReserveReleaseAsync(plotFileIds, "reserve");
    if (validationError != null)
    {
        return new Response<bool> { IsSuccess = false, Message = validationError, Result = false };
    }

    // The target status is found by the exact name "Reserved" and must be active. If it is
    // missing, no plot file is changed.
    var reservedStatus = await _plotFileStatusRepository.TableNoTracking
        .FirstOrDefaultAsync(s => s.Name == "Reserved" && s.IsActive);
    if (reservedStatus == null)
    {
        return new Response<bool>
        {
            IsSuccess = false,
            Message = "Plot file status 'Reserved' was not found. Please contact support.",
            Result = false
        };
    }

    // Reloaded by id for the update. Contains ignores repeats in plotFileIds, so each plot file is
    // updated once.
    var plotFiles = await _plotFileRepository.TableNoTracking
        .Where(p => plotFileIds.Contains(p.Id))
        .ToListAsync();

    // Each plot file is updated with its own Update call, so the log count is the number of
    // distinct plot files changed.
    foreach (var plotFile in plotFiles)
    {
        plotFile.StatusId = reservedStatus.Id;
        await _plotFileRepository.Update(plotFile);
    }

    _logger.LogInformation("{Method} {Message} - Reserved {N} plot file(s).", nameof(ReservePlotFilesAsync), "Method Executed", plotFiles.Count);
    return new Response<bool>
    {
        IsSuccess = true,
        Message = "Updated Successfully",
        Result = true
    };
}

/// <summary>
/// Sets the supplied plot files back to "Available". Plot files that have a booking are rejected.
/// </summary>
public async Task<Response<bool>> ReleasePlotFilesAsync(IList<long> plotFileIds)
{
    _logger.LogInformation($"{nameof(ReleasePlotFilesAsync)} Method Running");

    // Same validation as reserve, with "release" giving the word "released" in its booking error.
    var validationError = await ValidatePlotFileIdsForReserveReleaseAsync(plotFileIds, "release");
    if (validationError != null)
    {
        return new Response<bool> { IsSuccess = false, Message = validationError, Result = false };
    }

    // Found by the exact name "Available" and must be active, mirroring the "Reserved" lookup in
    // ReservePlotFilesAsync.
    var availableStatus = await _plotFileStatusRepository.TableNoTracking
        .FirstOrDefaultAsync(s => s.Name == "Available" && s.IsActive);
    if (availableStatus == null)
    {
        return new Response<bool>
        {
            IsSuccess = false,
            Message = "Plot file status 'Available' was not found. Please contact support.",
            Result = false
        };
    }

    var plotFiles = await _plotFileRepository.TableNoTracking
        .Where(p => plotFileIds.Contains(p.Id))
        .ToListAsync();

    foreach (var plotFile in plotFiles)
    {
        plotFile.StatusId = availableStatus.Id;
        await _plotFileRepository.Update(plotFile);
    }

    _logger.LogInformation("{Method} {Message} - Released {N} plot file(s).", nameof(ReleasePlotFilesAsync), "Method Executed", plotFiles.Count);
    return new Response<bool>
    {
        IsSuccess = true,
        Message = "Updated Successfully",
        Result = true
    };
}

/// <summary>
/// Lists plot files whose booking has any ownership by the customer, ordered by form number. For
/// files with vouchers, it adds payment totals split into paid and unpaid.
/// </summary>
public async Task<Response<List<PlotFileForMergeResDto>>> GetPlotFilesForMergeByCustomerAsync(long customerId)
{
    _logger.LogInformation($"{nameof(GetPlotFilesForMergeByCustomerAsync)} Method Running");

    var plotFiles = await _plotFileRepository.TableNoTracking
        .Include(p => p.Status)
        .Include(p => p.BlockStreet)
            .ThenInclude(bs => bs.Block)
        .Include(p => p.Land)
        .Include(p => p.PlotSize)
            .ThenInclude(ps => ps.BasePriceRules)
        .Include(p => p.PlotUseType)
        .Include(p => p.BasePriceRule)
        .Include(p => p.PlotFeatures)
            .ThenInclude(pf => pf.FeatureType)
            .ThenInclude(ft => ft.PremiumRules)
            .ThenInclude(pr => pr.PremiumMode)
        .Include(p => p.Booking)
            .ThenInclude(b => b.BookingStatus)
        .Include(p => p.Booking)
            .ThenInclude(b => b.PaymentPlan)
        .Include(p => p.Booking)
            .ThenInclude(b => b.Ownerships)
            .ThenInclude(o => o.Customer)
        .Include(p => p.Booking)
            .ThenInclude(b => b.Vouchers)
            .ThenInclude(v => v.VoucherStatus)
        .Include(p => p.Booking)
            .ThenInclude(b => b.Vouchers)
            .ThenInclude(v => v.VoucherType)
        .Where(p => p.Booking != null &&
                    p.Booking.Ownerships.Any(o => o.CustomerId == customerId))
        .OrderBy(p => p.ApplicationFormNo)
        .ToListAsync();

    // Mapped in one call, then paired with the entities by position through Zip, which relies on
    // the mapped list keeping the order of plotFiles.
    var res = _mapper.Map<List<PlotFileForMergeResDto>>(plotFiles);

    foreach (var (dto, plotFile) in res.Zip(plotFiles, (dto, entity) => (dto, entity)))
    {
        // When there are no vouchers, PaymentDetails is left as the mapping set it.
        if (plotFile.Booking?.Vouchers != null && plotFile.Booking.Vouchers.Count > 0)
        {
            // Vouchers are sorted by SeqNo, with null SeqNo placed last through int.MaxValue, and
            // ties are broken by DueDate.
            var allVouchers = plotFile.Booking.Vouchers
                .OrderBy(v => v.SeqNo ?? int.MaxValue)
                .ThenBy(v => v.DueDate)
                .Select(v => new PlotFileVoucherItemDto
                {
                    Id = v.Id,
                    VoucherNo = v.VoucherNo,
                    SeqNo = v.SeqNo,
                    DueDate = v.DueDate,
                    Amount = v.Amount,
                    Discount = v.Discount,
                    Penalty = v.Penalty,
                    VoucherTypeName = v.VoucherType?.Name,
                    VoucherStatusName = v.VoucherStatus?.Name,
                    IsPaid = ((v.VoucherStatus?.Name ?? string.Empty).Contains("Paid", StringComparison.OrdinalIgnoreCase)
                        && !(v.VoucherStatus?.Name ?? string.Empty).Contains("Unpaid", StringComparison.OrdinalIgnoreCase))
                        || (v.VoucherStatus?.Name ?? string.Empty).Contains("Cleared", StringComparison.OrdinalIgnoreCase)
                })
                .ToList();

            // Each voucher falls in exactly one group, so PaidAmount plus UnpaidAmount equals
            // TotalAmount, and the two counts add up to the voucher count.
            var paidVouchers = allVouchers.Where(v => v.IsPaid).ToList();
            var unpaidVouchers = allVouchers.Where(v => !v.IsPaid).ToList();

            dto.PaymentDetails = new PlotFilePaymentDetailsDto
            {
                Vouchers = allVouchers,
                TotalAmount = allVouchers.Sum(v => v.Amount),
                PaidAmount = paidVouchers.Sum(v => v.Amount),
                UnpaidAmount = unpaidVouchers.Sum(v => v.Amount),
                PaidCount = paidVouchers.Count,
                UnpaidCount = unpaidVouchers.Count
            };
        }
    }

    _logger.LogInformation("{Method} {Message} - {PlotFileCount} plot file(s).", nameof(GetPlotFilesForMergeByCustomerAsync), "Method Executed", res.Count);
    return new Response<List<PlotFileForMergeResDto>>
    {
        IsSuccess = true,
        Message = "Fectched Successfully",
        Result = res
    };
}

/// <summary>
/// Returns null when the ids are valid, otherwise a user-facing message. The operation text is
/// turned into a past tense by adding "d", so "reserve" becomes "reserved".
/// </summary>
private async Task<string?> ValidatePlotFileIdsForReserveReleaseAsync(IList<long>? plotFileIds, string operation)
{
    if (plotFileIds == null || plotFileIds.Count == 0)
    {
        return "At least one plot file ID is required.";
    }

    // Repeats are removed first, so [4, 4, 9] is checked as [4, 9] and a repeated id never shows
    // up as missing.
    var distinctIds = plotFileIds.Distinct().ToList();

    var plotFiles = await _plotFileRepository.TableNoTracking
        .Include(p => p.Booking)
        .Where(p => distinctIds.Contains(p.Id))
        .ToListAsync();

    var foundIds = plotFiles.Select(p => p.Id).ToHashSet();
    // Every requested id that has no row is listed, for example "One or more plot file IDs were
    // not found: 9."
    var missingIds = distinctIds.Where(id => !foundIds.Contains(id)).ToList();
    if (missingIds.Count > 0)
    {
        return $"One or more plot file IDs were not found: {string.Join(", ", missingIds)}.";
    }

    // Missing ids are reported before booked ones; booked files are checked only when all ids
    // exist.
    var plotFilesWithBooking = plotFiles.Where(p => p.Booking != null).ToList();
    if (plotFilesWithBooking.Count > 0)
    {
        var ids = string.Join(", ", plotFilesWithBooking.Select(p => p.Id));
        return $"One or more plot files have an associated booking and cannot be {operation}d. Plot file ID(s): {ids}.";
    }

    return null;
}

/// <summary>
/// Succeeds only when exactly one active rule matches both the plot size and the use type. Zero or
/// several matches return a null rule with an error, so callers check the error before using the
/// rule.
/// </summary>
private async Task<(BasePriceRule? basePriceRule, string? error)> ResolveActiveBasePriceRuleAsync(long plotSizeId, long plotUseTypeId)
        {
            var activeBasePriceRules = await _basePriceRuleRepository.TableNoTracking
                .Where(b => b.PlotSizeId == plotSizeId && b.PlotUseTypeId == plotUseTypeId && b.IsActive)
                .ToListAsync();

            if (activeBasePriceRules.Count == 0)
            {
                return (null, "No active base price rule found for the selected plot size and plot use type.");
            }

            if (activeBasePriceRules.Count > 1)
            {
                return (null, "Multiple active base price rules exist for the selected plot size and plot use type. Only one active rule is allowed.");
            }

            return (activeBasePriceRules[0], null);
        }
}
}
