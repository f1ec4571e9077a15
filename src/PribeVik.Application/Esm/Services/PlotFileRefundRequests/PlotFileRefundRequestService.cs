/*
 * Manages refund requests for plot files: it creates them as pending, reads one request or a
 * filtered page of them, and moves a pending request to approved or rejected. Each method queries
 * through the repository's untracked TableNoTracking and writes through Add or Update. Missing or
 * non-pending records come back as a Response with IsSuccess false. Approval also sets the linked
 * plot file to the status named "Refund"; rejection leaves the plot file as it is. Requester,
 * approver and rejecter ids all come from the current user service.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Common.Enums;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Services.PlotFileRefundRequests;

/// <summary>
/// Dependencies arrive through the primary constructor and are copied into readonly fields used by
/// every method.
/// </summary>
public class PlotFileRefundRequestService(
    IRepository<PlotFileRefundRequest> repository,
    IRepository<PlotFile> plotFileRepository,
    IRepository<PlotFileStatus> plotFileStatusRepository,
    ICurrentUserService currentUserService,
    ILogger<PlotFileRefundRequestService> logger,
    IMapper mapper) : IPlotFileRefundRequestService
{
    private readonly IRepository<PlotFileRefundRequest> _repository = repository;
    private readonly IRepository<PlotFile> _plotFileRepository = plotFileRepository;
    private readonly IRepository<PlotFileStatus> _plotFileStatusRepository = plotFileStatusRepository;
    private readonly ICurrentUserService _currentUserService = currentUserService;
    private readonly ILogger<PlotFileRefundRequestService> _logger = logger;
    private readonly IMapper _mapper = mapper;

    public async Task<Response<CreatePlotFileRefundRequestResDto>> CreateAsync(CreatePlotFileRefundRequestReqDto request)
    {
        _logger.LogInformation("CreateAsync Method Running");

        // The mapper fills the request's own fields first. The requester, time and Pending status
        // set after it always replace whatever the mapping produced for those three properties.
        var entity = _mapper.Map<PlotFileRefundRequest>(request);
        entity.RequestedBy = _currentUserService.UserId;
        entity.RequestedAt = DateTime.UtcNow;
        entity.Status = ApprovalRequestStatus.Pending;

        // The Id logged and returned below is read from the entity after Add completes.
        await _repository.Add(entity);

        _logger.LogInformation($"CreateAsync Method Executed - Id: {entity.Id}");

        return new Response<CreatePlotFileRefundRequestResDto>()
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreatePlotFileRefundRequestResDto>(entity)
        };
    }

    public async Task<Response<GetPlotFileRefundRequestResDto?>> GetByIdAsync(long id)
    {
        _logger.LogInformation("GetByIdAsync Method Running");

        // Eager-loads the plot file with its status, block street and block, size, use type and
        // booking, plus the booking's status, payment plan and ownerships with customers, so the
        // mapper has every related object it reads.
        var data = await _repository.TableNoTracking
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.Status)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.BlockStreet)
                    .ThenInclude(bs => bs.Block)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.PlotSize)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.PlotUseType)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.Booking)
                    .ThenInclude(b => b.BookingStatus)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.Booking)
                    .ThenInclude(b => b.PaymentPlan)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.Booking)
                    .ThenInclude(b => b.Ownerships)
                        .ThenInclude(o => o.Customer)
            .FirstOrDefaultAsync(x => x.Id == id);

        // An unknown id is reported as a failed response with a null Result, not as an exception.
        if (data == null)
        {
            return new Response<GetPlotFileRefundRequestResDto?>()
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        return new Response<GetPlotFileRefundRequestResDto?>()
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = _mapper.Map<GetPlotFileRefundRequestResDto>(data)
        };
    }

    public async Task<Response<ResponseListDto<GetPlotFileRefundRequestListResDto>>> GetListAsync(GetPlotFileRefundRequestListReqDto request)
    {
        _logger.LogInformation("GetListAsync Method Running");

        // The four listed names map to themselves, any other non-null value passes through
        // unchanged, and only null becomes "Id". For example, null gives "Id" and "Foo" stays
        // "Foo".
        request.SortBy = request.SortBy switch
        {
            "PlotFileId" => "PlotFileId",
            "Status" => "Status",
            "RequestedAt" => "RequestedAt",
            "CreatedDate" => "CreatedDate",
            _ => request.SortBy ?? "Id"
        };

        // Each filter is applied only when its request field is set. Status is compared as a byte,
        // and the RequestedFrom and RequestedTo bounds are inclusive. A keyword matches when
        // either RequestRemarks or RefundReason contains it; a null or empty keyword adds no
        // filter.
        var query = _repository.TableNoTracking
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.Status)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.BlockStreet)
                    .ThenInclude(bs => bs.Block)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.PlotSize)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.PlotUseType)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.Booking)
                    .ThenInclude(b => b.BookingStatus)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.Booking)
                    .ThenInclude(b => b.PaymentPlan)
            .Include(x => x.PlotFile)
                .ThenInclude(pf => pf.Booking)
                    .ThenInclude(b => b.Ownerships)
                        .ThenInclude(o => o.Customer)
            .WhereIf(request.Id.HasValue, x => x.Id == request.Id!.Value)
            .WhereIf(request.PlotFileId.HasValue, x => x.PlotFileId == request.PlotFileId!.Value)
            .WhereIf(request.Status.HasValue, x => (byte)x.Status == request.Status!.Value)
            .WhereIf(request.RequestedFrom.HasValue, x => x.RequestedAt >= request.RequestedFrom!.Value)
            .WhereIf(request.RequestedTo.HasValue, x => x.RequestedAt <= request.RequestedTo!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), x =>
                (x.RequestRemarks != null && x.RequestRemarks.Contains(request.Keyword!)) ||
                (x.RefundReason != null && x.RefundReason.Contains(request.Keyword!)));

        // Counting before ordering and paging makes totalCount cover the whole filtered set, not
        // just the returned page.
        var totalCount = await query.CountAsync();

        // After the switch SortBy can no longer be null, but an empty string passes through it,
        // and then no ordering is applied. SortOrder is passed negated.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

        // Only the requested page is loaded, so Items can be shorter than totalCount.
        var datas = await query
            .PageBy(request.PageNumber, request.PageSize)
            .ToListAsync();

        var mappedData = _mapper.Map<List<GetPlotFileRefundRequestListResDto>>(datas);

        var content = new ResponseListDto<GetPlotFileRefundRequestListResDto>()
        {
            Items = mappedData,
            PaginationInfo = PaginationHelper.CreatePaginationResponse(
                request.PageNumber,
                totalCount,
                request.PageSize,
                "")
        };

        _logger.LogInformation("GetListAsync Method Executed");

        return new Response<ResponseListDto<GetPlotFileRefundRequestListResDto>>()
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = content
        };
    }

    public async Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileRefundRequestDto request)
    {
        _logger.LogInformation("ApproveAsync Method Running");

        // The request is loaded without related data, since only its own fields are read and
        // changed.
        var entity = await _repository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity == null)
        {
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Only a Pending request can be approved. An already approved or rejected request gets a
        // failure, so a second decision cannot overwrite the first.
        if (entity.Status != ApprovalRequestStatus.Pending)
        {
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = "Request is not in Pending status.",
                Result = false
            };
        }

        // Setting the approval fields and clearing the rejection fields leaves only one outcome
        // recorded on the request.
        entity.ApprovedBy = _currentUserService.UserId;
        entity.ApprovedAt = DateTime.UtcNow;
        entity.ApprovedRemarks = request.ApprovedRemarks;
        entity.Status = ApprovalRequestStatus.Approved;
        entity.RejectedBy = null;
        entity.RejectedAt = null;
        entity.RejectedRemarks = null;

        // The request is saved before the plot file status change. If the later steps find no
        // status or plot file, the request stays approved and the method still reports success.
        await _repository.Update(entity);

        // The target status is found by its exact Name "Refund" rather than by id.
        var refundStatus = await _plotFileStatusRepository.TableNoTracking
            .FirstOrDefaultAsync(s => s.Name == "Refund");

        if (refundStatus == null)
        {
            // A missing "Refund" status only logs a warning; the approval already saved is not
            // undone.
            _logger.LogWarning(
                "PlotFileStatus '{Refund}' not found in database. Plot file status was not updated.",
                "Refund");
        }
        else
        {
            var plotFile = await _plotFileRepository.TableNoTracking
                .FirstOrDefaultAsync(p => p.Id == entity.PlotFileId);

            // A plot file that cannot be found is skipped without a warning.
            if (plotFile != null)
            {
                // Only StatusId is changed on the plot file before it is updated.
                plotFile.StatusId = refundStatus.Id;
                await _plotFileRepository.Update(plotFile);
            }
        }

        _logger.LogInformation("ApproveAsync Method Executed");

        return new Response<bool>()
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    public async Task<Response<bool>> RejectAsync(long id, RejectPlotFileRefundRequestDto request)
    {
        _logger.LogInformation("RejectAsync Method Running");

        var entity = await _repository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity == null)
        {
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Uses the same Pending-only rule as approval, so a decided request cannot be rejected
        // afterwards.
        if (entity.Status != ApprovalRequestStatus.Pending)
        {
            return new Response<bool>()
            {
                IsSuccess = false,
                Message = "Request is not in Pending status.",
                Result = false
            };
        }

        // Mirrors approval: the rejection fields are set and the approval fields cleared, so one
        // outcome is recorded.
        entity.RejectedBy = _currentUserService.UserId;
        entity.RejectedAt = DateTime.UtcNow;
        entity.RejectedRemarks = request.RejectedRemarks;
        entity.Status = ApprovalRequestStatus.Rejected;
        entity.ApprovedBy = null;
        entity.ApprovedAt = null;
        entity.ApprovedRemarks = null;

        // Rejection saves only the request itself; the plot file's status is not touched.
        await _repository.Update(entity);

        _logger.LogInformation("RejectAsync Method Executed");

        return new Response<bool>()
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }
}
