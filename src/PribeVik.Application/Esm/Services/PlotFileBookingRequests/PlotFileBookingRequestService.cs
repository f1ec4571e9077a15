/*
 * Holds a booking as a request that waits for a decision. CreateAsync saves the whole
 * create-booking payload as JSON in BookingData with status Pending. ApproveAsync reads that JSON
 * back into the same DTO and passes it to IBookingService.CreateBookingAsync, and only then writes
 * the booking id, the approver stamps and the Approved status. RejectAsync stamps the rejection
 * and sets Rejected. Status gates both decisions, and every user stamp comes from
 * ICurrentUserService.
 */
using System.Text.Json;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Enums;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests;

/// <summary>
/// Booking requests keep the requested booking until approval, which creates it through the booking
/// service (with its owners and vouchers). Only Pending requests can be approved or rejected.
/// </summary>
public class PlotFileBookingRequestService(
    IRepository<PlotFileBookingRequest> repository,
    IBookingService bookingService,
    ICurrentUserService currentUserService,
    ILogger<PlotFileBookingRequestService> logger,
    IMapper mapper) : IPlotFileBookingRequestService
{
    /// <summary>
    /// Only records the request: nothing is checked against existing bookings here, so any refusal
    /// by the booking service surfaces at approval time. RequestedAt is stored in UTC.
    /// </summary>
    public async Task<Response<CreatePlotFileBookingRequestResDto>> CreateAsync(CreateBookingReqDto request)
    {
        logger.LogInformation("CreateAsync Method Running");
        var entity = new PlotFileBookingRequest
        {
            PlotFileId = request.PlotFileId,
            BookingNo = request.BookingNo,
            BookingData = JsonSerializer.Serialize(request),
            RequestedBy = currentUserService.UserId,
            RequestedAt = DateTime.UtcNow,
            Status = ApprovalRequestStatus.Pending
        };
        await repository.Add(entity);
        logger.LogInformation($"CreateAsync Method Executed - Id: {entity.Id}");
        return new Response<CreatePlotFileBookingRequestResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = mapper.Map<CreatePlotFileBookingRequestResDto>(entity)
        };
    }

    public async Task<Response<GetPlotFileBookingRequestResDto>> GetByIdAsync(long id)
    {
        logger.LogInformation("GetByIdAsync Method Running");
        var entity = await repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        // A missing id yields IsSuccess false with a null Result rather than an exception, so
        // callers must check IsSuccess.
        if (entity == null)
            return new Response<GetPlotFileBookingRequestResDto> { IsSuccess = false, Message = "Not Found", Result = null };
        return new Response<GetPlotFileBookingRequestResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = mapper.Map<GetPlotFileBookingRequestResDto>(entity)
        };
    }

    public async Task<Response<ResponseListDto<GetPlotFileBookingRequestListResDto>>> GetListAsync(GetPlotFileBookingRequestListReqDto request)
    {
        logger.LogInformation("GetListAsync Method Running");
        // Each WhereIf applies its predicate only when its condition holds, so supplied filters
        // combine with AND and null ones drop out. For example, Keyword "B-1" keeps rows whose
        // BookingNo contains "B-1" and excludes every row whose BookingNo is null.
        var query = repository.TableNoTracking
            .WhereIf(request.Id.HasValue, x => x.Id == request.Id!.Value)
            .WhereIf(request.PlotFileId.HasValue, x => x.PlotFileId == request.PlotFileId!.Value)
            .WhereIf(request.Status.HasValue, x => (byte)x.Status == request.Status!.Value)
            .WhereIf(request.RequestedFrom.HasValue, x => x.RequestedAt >= request.RequestedFrom!.Value)
            .WhereIf(request.RequestedTo.HasValue, x => x.RequestedAt <= request.RequestedTo!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), x => x.BookingNo != null && x.BookingNo.Contains(request.Keyword!));

        // Counting runs on the filtered query before sorting and paging, so the pagination info
        // reflects all matches, not only this page's rows.
        var totalCount = await query.CountAsync();
        var rows = await query
            .OrderByIf(true, request.SortBy ?? "Id", !request.SortOrder)
            .PageBy(request.PageNumber, request.PageSize)
            .ToListAsync();

        logger.LogInformation("GetListAsync Method Executed");
        return new Response<ResponseListDto<GetPlotFileBookingRequestListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = new ResponseListDto<GetPlotFileBookingRequestListResDto>
            {
                Items = mapper.Map<List<GetPlotFileBookingRequestListResDto>>(rows),
                PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize)
            }
        };
    }

    public async Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileBookingRequestDto request)
    {
        logger.LogInformation("ApproveAsync Method Running");
        var entity = await repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        if (entity == null)
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        // A request already Approved or Rejected stops here, before CreateBookingAsync is reached,
        // so a repeated approval call does not create another booking.
        if (entity.Status != ApprovalRequestStatus.Pending)
            return new Response<bool> { IsSuccess = false, Message = "Request is not in Pending status.", Result = false };

        // The booking is created first; when it is refused (e.g. its number is taken) the request stays Pending.
        var booking = await bookingService.CreateBookingAsync(JsonSerializer.Deserialize<CreateBookingReqDto>(entity.BookingData!)!);
        if (!booking.IsSuccess)
            return new Response<bool> { IsSuccess = false, Message = booking.Message, Result = false };

        // Relies on the booking service setting Result whenever IsSuccess is true; the new
        // booking's id links the request to it.
        entity.BookingId = booking.Result!.Id;
        entity.ApprovedBy = currentUserService.UserId;
        entity.ApprovedAt = DateTime.UtcNow;
        entity.ApprovedRemarks = request.ApprovedRemarks;
        entity.Status = ApprovalRequestStatus.Approved;
        // The row was read untracked; Update writes all approval fields and the new status
        // together.
        await repository.Update(entity);
        logger.LogInformation("ApproveAsync Method Executed");
        return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    public async Task<Response<bool>> RejectAsync(long id, RejectPlotFileBookingRequestDto request)
    {
        logger.LogInformation("RejectAsync Method Running");
        var entity = await repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        if (entity == null)
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        if (entity.Status != ApprovalRequestStatus.Pending)
            return new Response<bool> { IsSuccess = false, Message = "Request is not in Pending status.", Result = false };

        // BookingData stays on the row, but no booking can come from it later, because
        // ApproveAsync refuses requests that are not Pending.
        entity.RejectedBy = currentUserService.UserId;
        entity.RejectedAt = DateTime.UtcNow;
        entity.RejectedRemarks = request.RejectedRemarks;
        entity.Status = ApprovalRequestStatus.Rejected;
        await repository.Update(entity);
        logger.LogInformation("RejectAsync Method Executed");
        return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }
}
