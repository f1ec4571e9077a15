/*
 * Manages discount requests against plot-file installments through a Pending, Approved or Rejected
 * workflow. Creation stamps the current user and time and always starts a request as Pending.
 * Approval and rejection act only on a Pending request, recording one outcome and clearing the
 * other. Approval also writes the discount amount and the request id onto each voucher of the plot
 * file's booking whose sequence number equals the request's installment. Listing filters requests
 * and pages by plot file rather than by request, loading each page's files in a second query and
 * returning one entry per file with its requests nested.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Enums;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests;

public class PlotFileDiscountRequestService : IPlotFileDiscountRequestService
{
    /// <summary>
    /// Repository for the discount requests themselves; the booking and voucher repositories are
    /// read and written only during approval.
    /// </summary>
    private readonly IRepository<PlotFileDiscountRequest> _repository;
    private readonly IRepository<Booking> _bookingRepository;
    private readonly IRepository<Voucher> _voucherRepository;
    private readonly ICurrentUserService _currentUserService;
    private readonly ILogger<PlotFileDiscountRequestService> _logger;
    private readonly IMapper _mapper;
    public PlotFileDiscountRequestService(IRepository<PlotFileDiscountRequest> repository, IRepository<Booking> bookingRepository, IRepository<Voucher> voucherRepository, ICurrentUserService currentUserService, ILogger<PlotFileDiscountRequestService> logger, IMapper mapper)
    {
        _repository = repository;
        _bookingRepository = bookingRepository;
        _voucherRepository = voucherRepository;
        _currentUserService = currentUserService;
        _logger = logger;
        _mapper = mapper;
    }

    public async Task<Response<CreatePlotFileDiscountRequestResDto>> CreateAsync(CreatePlotFileDiscountRequestReqDto request)
    {
        _logger.LogInformation("CreateAsync Method Running");
        // The mapper builds the entity from the request, then the next three assignments override
        // any requester, time or status it may carry, so a new request always starts Pending under
        // the current user.
        var entity = _mapper.Map<PlotFileDiscountRequest>(request);
        entity.RequestedBy = _currentUserService.UserId;
        entity.RequestedAt = DateTime.UtcNow;
        entity.Status = ApprovalRequestStatus.Pending;
        await _repository.Add(entity);
        // The logged Id is read from the entity after Add has run.
        _logger.LogInformation($"{nameof(CreateAsync)} Method Executed - Id: {entity.Id}");
        return new Response<CreatePlotFileDiscountRequestResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreatePlotFileDiscountRequestResDto>(entity)
        };
    }

    public async Task<Response<GetPlotFileDiscountRequestResDto>> GetByIdAsync(long id)
    {
        _logger.LogInformation("GetByIdAsync Method Running");
        // Reads without tracking and without includes, so the mapped DTO can only draw on the
        // request's own columns, not on plot file, booking or customer data.
        var d = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        if (d == null)
        {
            return new Response<GetPlotFileDiscountRequestResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }
        return new Response<GetPlotFileDiscountRequestResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = _mapper.Map<GetPlotFileDiscountRequestResDto>(d)
        };
    }

    public async Task<Response<ResponseListDto<GetPlotFileDiscountRequestListResDto>>> GetListAsync(GetPlotFileDiscountRequestListReqDto request)
    {
        _logger.LogInformation("GetListAsync Method Running");
        // Known sort names pass through unchanged; anything else keeps its value, and a null
        // becomes "Id". "InstallmentNumber" and "Id" have no case in the sort switch below, so
        // they order like the default.
        request.SortBy = request.SortBy switch
        {
            "PlotFileId" => "PlotFileId",
            "InstallmentNumber" => "InstallmentNumber",
            "Status" => "Status",
            "RequestedAt" => "RequestedAt",
            "CreatedDate" => "CreatedDate",
            _ => request.SortBy ?? "Id"
        };

        // The includes pull each request's block street, block, booking, ownerships and customers.
        // Every filter is applied only when its field is supplied, so an empty request matches all
        // rows.
        var baseQuery = _repository.TableNoTracking
            .Include(x => x.PlotFile!)
                .ThenInclude(pf => pf.BlockStreet!)
                    .ThenInclude(bs => bs.Block)
            .Include(x => x.PlotFile!)
                .ThenInclude(pf => pf.Booking!)
                    .ThenInclude(b => b.Ownerships!)
                        .ThenInclude(o => o.Customer)
            .WhereIf(request.Id.HasValue, x => x.Id == request.Id!.Value)
            .WhereIf(request.PlotFileId.HasValue, x => x.PlotFileId == request.PlotFileId!.Value)
            .WhereIf(request.InstallmentNumber.HasValue, x => x.InstallmentNumber == request.InstallmentNumber!.Value)
            .WhereIf(request.Status.HasValue, x => (byte)x.Status == request.Status!.Value)
            .WhereIf(request.RequestedFrom.HasValue, x => x.RequestedAt >= request.RequestedFrom!.Value)
            .WhereIf(request.RequestedTo.HasValue, x => x.RequestedAt <= request.RequestedTo!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), x => (x.RequestRemarks != null && x.RequestRemarks.Contains(request.Keyword!)) || (x.DiscountReason != null && x.DiscountReason.Contains(request.Keyword!)));

        // The total counts distinct plot files, not requests, to match paging by file; for
        // example, three matching requests on file 10 and two on file 12 give a total of 2.
        var totalCount = await baseQuery.Select(x => x.PlotFileId).Distinct().CountAsync();
        // Plot files are grouped so that each is ordered by its earliest (ascending) or latest
        // (descending) matching request, with PlotFileId breaking ties, which keeps paging stable. An
        // unrecognised SortBy falls back to ascending PlotFileId, and SortOrder true means descending.
        var groups = baseQuery.GroupBy(x => x.PlotFileId);
        var sortedQuery = request.SortBy switch
        {
            "PlotFileId" => request.SortOrder ? groups.OrderByDescending(g => g.Key).Select(g => g.Key) : groups.OrderBy(g => g.Key).Select(g => g.Key),
            "RequestedAt" => request.SortOrder ? groups.OrderByDescending(g => g.Max(x => x.RequestedAt)).ThenBy(g => g.Key).Select(g => g.Key) : groups.OrderBy(g => g.Min(x => x.RequestedAt)).ThenBy(g => g.Key).Select(g => g.Key),
            "CreatedDate" => request.SortOrder ? groups.OrderByDescending(g => g.Max(x => x.CreatedDate)).ThenBy(g => g.Key).Select(g => g.Key) : groups.OrderBy(g => g.Min(x => x.CreatedDate)).ThenBy(g => g.Key).Select(g => g.Key),
            "Status" => request.SortOrder ? groups.OrderByDescending(g => g.Max(x => x.Status)).ThenBy(g => g.Key).Select(g => g.Key) : groups.OrderBy(g => g.Min(x => x.Status)).ThenBy(g => g.Key).Select(g => g.Key),
            _ => groups.OrderBy(g => g.Key).Select(g => g.Key)
        };

        // Only plot-file ids are paged here. The full request rows for those files are fetched in
        // a second query, so a page size of 10 yields at most 10 files, whatever their request
        // counts.
        var pagedPlotFileIds = await sortedQuery.PageBy(request.PageNumber, request.PageSize).ToListAsync();
        // When the page is empty, a total of 0 is passed to the pagination helper instead of
        // totalCount, so a page past the end reports zero items overall.
        if (pagedPlotFileIds.Count == 0)
        {
            var emptyResult = new ResponseListDto<GetPlotFileDiscountRequestListResDto>
            {
                Items = new List<GetPlotFileDiscountRequestListResDto>(),
                PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, 0, request.PageSize, string.Empty)
            };
            _logger.LogInformation("GetListAsync Method Executed");
            return new Response<ResponseListDto<GetPlotFileDiscountRequestListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = emptyResult
            };
        }

        // Reusing baseQuery keeps the same filters and includes, so each file lists only its
        // requests that matched, not all of its requests.
        var rows = await baseQuery.Where(x => pagedPlotFileIds.Contains(x.PlotFileId)).ToListAsync();
        // Grouping in memory lets the loop below look up each file's requests by id. The row order
        // from the database plays no part in the result order.
        var byFile = rows.GroupBy(x => x.PlotFileId).ToDictionary(g => g.Key, g => g.ToList());

        var items = new List<GetPlotFileDiscountRequestListResDto>();
        // Iterating the paged ids, not the dictionary, keeps the sort order chosen above.
        foreach (var plotFileId in pagedPlotFileIds)
        {
            // A paged id with no loaded rows is skipped rather than producing an entry with no
            // discounts.
            if (!byFile.TryGetValue(plotFileId, out var requests) || requests.Count == 0)
                continue;
            // Every row in the group shares the same PlotFileId, so the file, booking and owner
            // are read from whichever request came first.
            var firstReq = requests[0];
            var file = firstReq.PlotFile;
            var booking = file?.Booking;
            // The first loaded ownership supplies the customer. If the booking, ownership or
            // customer is missing, CustomerDetails stays null and BookingId and BookingNo are
            // null.
            var primaryOwner = booking?.Ownerships?.FirstOrDefault();
            var customer = primaryOwner?.Customer;

            var dto = new GetPlotFileDiscountRequestListResDto
            {
                PlotFileId = plotFileId,
                BookingId = booking?.Id,
                BookingNo = booking?.BookingNo,
                CustomerDetails = customer == null ? null : new PlotFileDiscountRequestCustomerDto
                {
                    CustomerId = customer.Id,
                    FirstName = customer.FirstName ?? string.Empty,
                    MiddleName = customer.MiddleName,
                    LastName = customer.LastName ?? string.Empty,
                    CNIC = customer.CNIC,
                    Email = customer.Email
                },
                FileDetails = new PlotFileDiscountRequestFileDetailsDto
                {
                    PlotFileId = plotFileId,
                    ApplicationFormNo = file?.ApplicationFormNo ?? string.Empty,
                    Street = file?.BlockStreet?.Name,
                    Block = file?.BlockStreet?.Block?.Name
                },
                Discounts = requests.OrderBy(r => r.InstallmentNumber).ThenBy(r => r.Id).Select(r => MapToPlotFileDiscountItemDto(r)).ToList()
            };
            items.Add(dto);
        }

        var responseResult = new ResponseListDto<GetPlotFileDiscountRequestListResDto>
        {
            Items = items,
            PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, string.Empty)
        };
        _logger.LogInformation("GetListAsync Method Executed");
        return new Response<ResponseListDto<GetPlotFileDiscountRequestListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = responseResult
        };
    }

    /// <summary>
    /// Succeeds only for an existing Pending request; otherwise it returns IsSuccess false and
    /// changes nothing.
    /// </summary>
    public async Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileDiscountRequestDto request)
    {
        _logger.LogInformation("ApproveAsync Method Running");
        // The entity is read without tracking and changed in memory, and is saved only through the
        // repository Update below.
        var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        if (entity == null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }
        if (entity.Status != ApprovalRequestStatus.Pending)
        {
            return new Response<bool> { IsSuccess = false, Message = "Request is not in Pending status.", Result = false };
        }
        entity.ApprovedBy = _currentUserService.UserId;
        entity.ApprovedAt = DateTime.UtcNow;
        entity.ApprovedRemarks = request.ApprovedRemarks;
        entity.Status = ApprovalRequestStatus.Approved;
        // Clearing the rejection fields leaves the approval as the only recorded outcome, which is
        // how the list mapper decides which details block to emit.
        entity.RejectedBy = null;
        entity.RejectedAt = null;
        entity.RejectedRemarks = null;
        await _repository.Update(entity);

        // Apply approved discount to vouchers (Voucher.Discount + PlotFileDiscountRequestId) for this plot's booking and installment
        var booking = await _bookingRepository.TableNoTracking.FirstOrDefaultAsync(b => b.PlotFileId == entity.PlotFileId);
        // Without a booking for the plot file, the request stays approved and no voucher is
        // changed.
        if (booking is not null)
        {
            // Vouchers are matched by booking id and by SeqNo equal to the installment number; all
            // matches get the discount, and none is an allowed outcome.
            var vouchersForInstallment = await _voucherRepository.TableNoTracking
                .Where(v => v.BookingId == booking.Id && v.SeqNo == entity.InstallmentNumber)
                .ToListAsync();
            // One timestamp is taken before the loop so that every voucher in the installment
            // records the same applied date.
            var now = DateTime.UtcNow;
            foreach (var voucher in vouchersForInstallment)
            {
                // The request's DiscountAmount replaces the voucher's discount rather than adding
                // to it, and the request id links the voucher back to this approval.
                voucher.Discount = entity.DiscountAmount;
                voucher.DiscountAppliedDate = now;
                voucher.PlotFileDiscountRequestId = entity.Id;
                await _voucherRepository.Update(voucher);
            }
        }

        _logger.LogInformation("ApproveAsync Method Executed");
        return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    /// <summary>
    /// Mirrors approval: only an existing Pending request moves to Rejected, and no voucher is
    /// touched.
    /// </summary>
    public async Task<Response<bool>> RejectAsync(long id, RejectPlotFileDiscountRequestDto request)
    {
        _logger.LogInformation("RejectAsync Method Running");
        var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        if (entity == null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }
        if (entity.Status != ApprovalRequestStatus.Pending)
        {
            return new Response<bool> { IsSuccess = false, Message = "Request is not in Pending status.", Result = false };
        }
        entity.RejectedBy = _currentUserService.UserId;
        entity.RejectedAt = DateTime.UtcNow;
        entity.RejectedRemarks = request.RejectedRemarks;
        entity.Status = ApprovalRequestStatus.Rejected;
        // Clearing the approval fields keeps a single recorded outcome, so the list mapper emits
        // RejectionDetails and not ApprovalDetails.
        entity.ApprovedBy = null;
        entity.ApprovedAt = null;
        entity.ApprovedRemarks = null;
        await _repository.Update(entity);
        _logger.LogInformation("RejectAsync Method Executed");
        return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    /// <summary>
    /// Exposes Status both as its byte value and as its enum name. ApprovalDetails and
    /// RejectionDetails are built only when the matching actor id is set, so a Pending request
    /// carries neither.
    /// </summary>
    private static PlotFileDiscountItemDto MapToPlotFileDiscountItemDto(PlotFileDiscountRequest r)
    {
        return new PlotFileDiscountItemDto
        {
            Id = r.Id,
            PlotFileId = r.PlotFileId,
            InstallmentNumber = r.InstallmentNumber,
            DiscountAmount = r.DiscountAmount,
            DiscountPercent = r.DiscountPercent,
            DiscountReason = r.DiscountReason,
            Status = (byte)r.Status,
            StatusName = r.Status.ToString(),
            RequestRemarks = r.RequestRemarks,
            RequestedBy = r.RequestedBy,
            RequestedAt = r.RequestedAt,
            ApprovedBy = r.ApprovedBy,
            ApprovedAt = r.ApprovedAt,
            ApprovedRemarks = r.ApprovedRemarks,
            ApprovalDetails = r.ApprovedBy == null ? null : new ApprovalDetailsDto
            {
                ApprovedBy = r.ApprovedBy,
                ApprovedAt = r.ApprovedAt,
                ApprovedRemarks = r.ApprovedRemarks
            },
            RejectedBy = r.RejectedBy,
            RejectedAt = r.RejectedAt,
            RejectedRemarks = r.RejectedRemarks,
            RejectionDetails = r.RejectedBy == null ? null : new RejectionDetailsDto
            {
                RejectedBy = r.RejectedBy,
                RejectedAt = r.RejectedAt,
                RejectedRemarks = r.RejectedRemarks
            },
            CreatedDate = r.CreatedDate,
            CreatedBy = r.CreatedBy,
            ModifiedDate = r.ModifiedDate,
            ModifiedBy = r.ModifiedBy
        };
    }
}
