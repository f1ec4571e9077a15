/*
 * Manages requests to move a plot file's ownership to other customers, covering creation, lookup
 * by id, a filtered paged list, and the approve or reject decision. CreateAsync always starts a
 * request as Pending, and both ApproveAsync and RejectAsync refuse any request that is no longer
 * Pending. Approval finds a booking by the request's plot file and passes the combined to-customer
 * ids to IBookingService.UpdateOwnershipsAsync; the request is stamped Approved only after that
 * call succeeds. Rejection changes no booking. The current user's id is recorded on every create,
 * approve and reject.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Common.Enums;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Requests;
using PribeVik.Common.Models.Responses;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests;

public class PlotFileTransferRequestService : IPlotFileTransferRequestService
{
    private readonly IRepository<PlotFileTransferRequest> _repository;
    /// <summary>
    /// Used only to find the booking that belongs to a request's plot file during approval.
    /// </summary>
    private readonly IRepository<Booking> _bookingRepository;
    /// <summary>
    /// Applies the actual ownership change; this service never writes bookings itself.
    /// </summary>
    private readonly IBookingService _bookingService;
    /// <summary>
    /// Supplies the user id stamped into RequestedBy, ApprovedBy or RejectedBy.
    /// </summary>
    private readonly ICurrentUserService _currentUserService;
    private readonly ILogger<PlotFileTransferRequestService> _logger;
    private readonly IMapper _mapper;

    public PlotFileTransferRequestService(
        IRepository<PlotFileTransferRequest> repository,
        IRepository<Booking> bookingRepository,
        IBookingService bookingService,
        ICurrentUserService currentUserService,
        ILogger<PlotFileTransferRequestService> logger,
        IMapper mapper)
    {
        _repository = repository;
        _bookingRepository = bookingRepository;
        _bookingService = bookingService;
        _currentUserService = currentUserService;
        _logger = logger;
        _mapper = mapper;
    }

    public async Task<Response<CreatePlotFileTransferRequestResDto>> CreateAsync(CreatePlotFileTransferRequestReqDto request)
    {
        _logger.LogInformation($"{nameof(CreateAsync)} Method Running");

        // The fields set after mapping overwrite any values the mapping might produce, so callers
        // can't choose who requested the transfer, when it was requested, or its starting status.
        var entity = _mapper.Map<PlotFileTransferRequest>(request);
        entity.RequestedBy = _currentUserService.UserId;
        entity.RequestedAt = DateTime.UtcNow;
        entity.Status = ApprovalRequestStatus.Pending;

        await _repository.Add(entity);

        // The log line and the response both read entity.Id after Add, so they show the id that
        // Add left on the entity.
        _logger.LogInformation($"{nameof(CreateAsync)} Method Executed - Id: {entity.Id}");

        return new Response<CreatePlotFileTransferRequestResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreatePlotFileTransferRequestResDto>(entity)
        };
    }

    public async Task<Response<GetPlotFileTransferRequestResDto>> GetByIdAsync(long id)
    {
        _logger.LogInformation($"{nameof(GetByIdAsync)} Method Running");

        var data = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        // A missing id is reported through IsSuccess false with a null Result rather than by
        // throwing.
        if (data == null)
        {
            return new Response<GetPlotFileTransferRequestResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = default
            };
        }

        return new Response<GetPlotFileTransferRequestResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = _mapper.Map<GetPlotFileTransferRequestResDto>(data)
        };
    }

    public async Task<Response<ResponseListDto<GetPlotFileTransferRequestListResDto>>> GetListAsync(GetPlotFileTransferRequestListReqDto request)
    {
        _logger.LogInformation($"{nameof(GetListAsync)} Method Running");

        // Listed column names map to themselves, any other non-null value passes through
        // unchanged, and null becomes "Id". For example, "Status" stays "Status", null becomes
        // "Id", and an empty string stays empty, which skips ordering below.
        var sortBy = request.SortBy switch
        {
            "PlotFileId" => "PlotFileId",
            "FromCustomerId" => "FromCustomerId",
            "ToCustomerId" => "ToCustomerId",
            "Status" => "Status",
            "RequestedAt" => "RequestedAt",
            "CreatedDate" => "CreatedDate",
            _ => request.SortBy ?? "Id"
        };
        request.SortBy = sortBy;

        // Each WhereIf adds its predicate only when the matching filter is supplied, so an empty
        // request returns every row.
        var query = _repository.TableNoTracking
            .WhereIf(request.Id.HasValue, x => x.Id == request.Id!.Value)
            .WhereIf(request.PlotFileId.HasValue, x => x.PlotFileId == request.PlotFileId!.Value)
            .WhereIf(request.FromCustomerId.HasValue, x => x.FromCustomerId == request.FromCustomerId!.Value)
            .WhereIf(request.ToCustomerId.HasValue, x => x.ToCustomerId == request.ToCustomerId!.Value)
            .WhereIf(request.Status.HasValue, x => (byte)x.Status == request.Status!.Value)
            .WhereIf(request.RequestedFrom.HasValue, x => x.RequestedAt >= request.RequestedFrom!.Value)
            .WhereIf(request.RequestedTo.HasValue, x => x.RequestedAt <= request.RequestedTo!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), x =>
                x.RequestRemarks != null && x.RequestRemarks.Contains(request.Keyword!));

        // Counted after filtering but before ordering and paging, so totalCount covers every match
        // and not just the current page.
        int totalCount = await query.CountAsync();

        // The third argument is true only when SortOrder is exactly false.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, request.SortOrder == false);

        var pagedData = await query
            .PageBy(request.PageNumber, request.PageSize)
            .ProjectTo<GetPlotFileTransferRequestListResDto>(_mapper.ConfigurationProvider)
            .ToListAsync();

        var paged = new ResponseListDto<GetPlotFileTransferRequestListResDto>
        {
            Items = pagedData,
            PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize)
        };

        _logger.LogInformation($"{nameof(GetListAsync)} Method Executed");

        return new Response<ResponseListDto<GetPlotFileTransferRequestListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = paged
        };
    }

    public async Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileTransferRequestDto request)
    {
        _logger.LogInformation($"{nameof(ApproveAsync)} Method Running");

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

        // Approved and Rejected requests are refused here, so a decided request can't be approved
        // again and ownership isn't transferred twice through this method.
        if (entity.Status != ApprovalRequestStatus.Pending)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Request is not in Pending status.",
                Result = false
            };
        }

        // Apply ownership transfer: replace booking to-side customers with the request's to-customer(s)
        var booking = await _bookingRepository.TableNoTracking
            .FirstOrDefaultAsync(b => b.PlotFileId == entity.PlotFileId);

        // If no booking exists, the request stays Pending and nothing is written.
        if (booking == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "No booking found for the plot file. Ownership transfer cannot be applied.",
                Result = false
            };
        }

        // The primary ToCustomerId always comes first. For example, ToCustomerId 5 with additional
        // " 7, 5,,x ,9" gives [5, 7, 9]: the empty entry is removed, spaces are trimmed, "x" fails
        // to parse and is skipped, and the repeated 5 is dropped.
        var toCustomerIds = new List<long> { entity.ToCustomerId };
        if (!string.IsNullOrWhiteSpace(entity.ToCustomerIdsAdditional))
        {
            var additionalIds = entity.ToCustomerIdsAdditional
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            foreach (var idStr in additionalIds)
            {
                // Invariant culture keeps parsing independent of the server locale; entries that
                // fail to parse are ignored silently.
                if (long.TryParse(idStr, System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out var customerId)
                    && !toCustomerIds.Contains(customerId))
                {
                    toCustomerIds.Add(customerId);
                }
            }
        }

        // Only the to-side ids feed the ownership update; FromCustomerId and
        // FromCustomerIdsAdditional are not read here.
        var updateResult = await _bookingService.UpdateOwnershipsAsync(booking.Id, toCustomerIds);
        // If the ownership update fails, the request is not modified and stays Pending, so it can
        // be approved again later.
        if (!updateResult.IsSuccess)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = updateResult.Message ?? "Failed to update plot file ownership.",
                Result = false
            };
        }

        // These fields are set only after ownership has changed, so a request marked Approved by
        // this method always followed a successful UpdateOwnershipsAsync call.
        entity.ApprovedBy = _currentUserService.UserId;
        entity.ApprovedAt = DateTime.UtcNow;
        entity.ApprovedRemarks = request.ApprovedRemarks;
        entity.Status = ApprovalRequestStatus.Approved;
        // The rejection fields are cleared so the record carries only one decision.
        entity.RejectedBy = null;
        entity.RejectedAt = null;
        entity.RejectedRemarks = null;

        await _repository.Update(entity);

        _logger.LogInformation($"{nameof(ApproveAsync)} Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    public async Task<Response<bool>> RejectAsync(long id, RejectPlotFileTransferRequestDto request)
    {
        _logger.LogInformation($"{nameof(RejectAsync)} Method Running");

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

        // The same Pending guard as in approval keeps a decided request from being rejected
        // afterwards.
        if (entity.Status != ApprovalRequestStatus.Pending)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Request is not in Pending status.",
                Result = false
            };
        }

        // Rejection only updates the request record; the booking and its owners are left
        // unchanged.
        entity.RejectedBy = _currentUserService.UserId;
        entity.RejectedAt = DateTime.UtcNow;
        entity.RejectedRemarks = request.RejectedRemarks;
        entity.Status = ApprovalRequestStatus.Rejected;
        // The approval fields are cleared so the record carries only the rejection decision.
        entity.ApprovedBy = null;
        entity.ApprovedAt = null;
        entity.ApprovedRemarks = null;

        await _repository.Update(entity);

        _logger.LogInformation($"{nameof(RejectAsync)} Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }
}
