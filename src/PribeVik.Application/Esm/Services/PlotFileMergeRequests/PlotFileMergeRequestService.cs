/*
 * Tracks requests to merge one plot file into another through a Pending, Approved or Rejected
 * lifecycle. CreateAsync stores a Pending request stamped with the current user. GetByIdAsync and
 * GetListAsync read requests with both plot files loaded. ApproveAsync and RejectAsync act only on
 * Pending requests. Approval first runs MergePlotFilesAsync, which moves the source booking's paid
 * vouchers to the target booking, deletes the vouchers left on the source and marks the source
 * plot file Merged; only after that succeeds is the request marked Approved.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Enums;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.PlotFileMergeRequests
{
    public class PlotFileMergeRequestService : IPlotFileMergeRequestService
    {
        /// <summary>
        /// Matched against VoucherStatus.Name, together with IsActive, to find the paid status id;
        /// the "Merged" plot file status name is written inline in MergePlotFilesAsync instead.
        /// </summary>
        private const string VoucherStatusPaid = "Paid";

        private readonly IRepository<PlotFileMergeRequest> _repository;
        private readonly IRepository<Booking> _bookingRepository;
        private readonly IRepository<Voucher> _voucherRepository;
        private readonly IRepository<PlotFile> _plotFileRepository;
        private readonly IRepository<VoucherStatus> _voucherStatusRepository;
        private readonly IRepository<PlotFileStatus> _plotFileStatusRepository;
        private readonly ICurrentUserService _currentUserService;
        private readonly ILogger<PlotFileMergeRequestService> _logger;
        private readonly IMapper _mapper;

        public PlotFileMergeRequestService(IRepository<PlotFileMergeRequest> repository, IRepository<Booking> bookingRepository, IRepository<Voucher> voucherRepository, IRepository<PlotFile> plotFileRepository, IRepository<VoucherStatus> voucherStatusRepository, IRepository<PlotFileStatus> plotFileStatusRepository, ICurrentUserService currentUserService, ILogger<PlotFileMergeRequestService> logger, IMapper mapper)
        {
            _repository = repository;
            _bookingRepository = bookingRepository;
            _voucherRepository = voucherRepository;
            _plotFileRepository = plotFileRepository;
            _voucherStatusRepository = voucherStatusRepository;
            _plotFileStatusRepository = plotFileStatusRepository;
            _currentUserService = currentUserService;
            _logger = logger;
            _mapper = mapper;
        }

        public async Task<Response<CreatePlotFileMergeRequestResDto>> CreateAsync(CreatePlotFileMergeRequestReqDto request)
        {
            _logger.LogInformation("CreateAsync Method Running");

            // Identical ids must be refused: on approval the same booking would be both source and
            // target, its paid vouchers would be "moved" onto itself, and the remaining-voucher
            // query would then find and delete every voucher it has, paid ones included.
            if (request.MergeFromPlotFileId == request.MergeToPlotFileId)
            {
                return new Response<CreatePlotFileMergeRequestResDto>
                {
                    IsSuccess = false,
                    Message = "Merge From and Merge To plot files must be different.",
                    Result = null
                };
            }

            // Whatever the mapping set for requester, request time or status is overwritten just
            // below, so those values always come from the server.
            var entity = _mapper.Map<PlotFileMergeRequest>(request);

            entity.RequestedBy = _currentUserService.UserId;
            // Stored in UTC, so the RequestedFrom and RequestedTo bounds in GetListAsync are
            // compared against UTC values.
            entity.RequestedAt = DateTime.UtcNow;

            entity.Status = ApprovalRequestStatus.Pending;

            await _repository.Add(entity);

            _logger.LogInformation("{MethodName} {State} - Id: {Id}", "CreateAsync", "Method Executed", entity.Id);

            return new Response<CreatePlotFileMergeRequestResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreatePlotFileMergeRequestResDto>(entity)
            };
        }

        public async Task<Response<GetPlotFileMergeRequestResDto>> GetByIdAsync(long id)
        {
            _logger.LogInformation("GetByIdAsync Method Running");
            // Each Include/ThenInclude chain follows a single branch, so each plot file is
            // included twice to reach both its booking and its block street; ownerships and their
            // customers are loaded only for the target plot file's booking.
            var d = await _repository.TableNoTracking
                .Include(x => x.MergeFromPlotFile)
                .ThenInclude(p => p.Booking)
                .Include(x => x.MergeFromPlotFile)
                .ThenInclude(p => p.BlockStreet)
                .Include(x => x.MergeToPlotFile)
                .ThenInclude(p => p.Booking)
                .ThenInclude(b => b.Ownerships)
                .ThenInclude(o => o.Customer)
                .Include(x => x.MergeToPlotFile)
                .ThenInclude(p => p.BlockStreet)
                .Where(x => x.Id == id)
                .FirstOrDefaultAsync();
            // A missing id is reported as an unsuccessful response, not thrown.
            if (d == null)
            {
                return new Response<GetPlotFileMergeRequestResDto> { IsSuccess = false, Message = "Not Found", Result = null };
            }


            return new Response<GetPlotFileMergeRequestResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = _mapper.Map<GetPlotFileMergeRequestResDto>(d)
            };

        }

        public async Task<Response<ResponseListDto<GetPlotFileMergeRequestListResDto>>> GetListAsync(GetPlotFileMergeRequestListReqDto request)
        {
            _logger.LogInformation("GetListAsync Method Running");

            // The five listed names map to themselves, and any other non-null value also passes
            // through unchanged, so the only rewrite is null becoming "Id"; for example "Keyword"
            // stays "Keyword".
            request.SortBy = request.SortBy switch
            {
                "MergeFromPlotFileId" => "MergeFromPlotFileId",
                "MergeToPlotFileId" => "MergeToPlotFileId",
                "Status" => "Status",
                "RequestedAt" => "RequestedAt",
                "CreatedDate" => "CreatedDate",
                _ => request.SortBy ?? "Id"
            };

            // Each WhereIf adds its filter only when its condition is true. Status is compared as
            // a byte, both date bounds are inclusive, and the keyword is a substring match on
            // RequestRemarks that skips rows with null remarks.
            var query = _repository.TableNoTracking
            .WhereIf(request.Id.HasValue, x => x.Id == request.Id.Value)
            .WhereIf(request.MergeFromPlotFileId.HasValue, x => x.MergeFromPlotFileId == request.MergeFromPlotFileId.Value)
            .WhereIf(request.MergeToPlotFileId.HasValue, x => x.MergeToPlotFileId == request.MergeToPlotFileId.Value)
            .WhereIf(request.Status.HasValue, x => (byte)x.Status == request.Status.Value)
            .WhereIf(request.RequestedFrom.HasValue, x => x.RequestedAt >= request.RequestedFrom!.Value)
            .WhereIf(request.RequestedTo.HasValue, x => x.RequestedAt <= request.RequestedTo!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), x => x.RequestRemarks != null && x.RequestRemarks.Contains(request.Keyword));

            // fetch total count
            int totalCount = await query.CountAsync();
            // apply sorting and pagination
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder).PageBy(request.PageNumber, request.PageSize);

            // totalCount was taken from the filtered query before sorting and paging, so it counts
            // every match. With 45 matches and a page size of 10, this query reads at most 10
            // rows, while the pagination info is still built from 45. SortOrder is passed to
            // OrderByIf negated, and ProjectTo maps rows to list DTOs inside the database query.
            var d = await query
            .Include(x => x.MergeFromPlotFile)
            .ThenInclude(p => p.Booking)
            .Include(x => x.MergeFromPlotFile)
            .ThenInclude(p => p.BlockStreet)
            .Include(x => x.MergeToPlotFile)
            .ThenInclude(p => p.Booking)
            .ThenInclude(b => b.Ownerships)
            .ThenInclude(o => o.Customer)
            .Include(x => x.MergeToPlotFile)
            .ThenInclude(p => p.BlockStreet)
            .ProjectTo<GetPlotFileMergeRequestListResDto>(_mapper.ConfigurationProvider)
            .ToListAsync();

            // Page number and page size are echoed from the request, and the total comes from the
            // pre-paging count.
            var response = new ResponseListDto<GetPlotFileMergeRequestListResDto>
            {
                Items = d,
                PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize)
            };

            _logger.LogInformation("GetListAsync Method Executed");

            return new Response<ResponseListDto<GetPlotFileMergeRequestListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = response
            };
        }

        public async Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileMergeRequestDto request)
        {
            _logger.LogInformation("ApproveAsync Method Running");
            // The request is read untracked, edited in memory and then saved through Update.
            var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);

            if (entity == null)
            {
                return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
            }

            // Only Pending requests can be decided, so a second approve or reject on the same
            // request ends here.
            if (entity.Status != ApprovalRequestStatus.Pending)
            {
                return new Response<bool> { IsSuccess = false, Message = "Request is not in Pending status.", Result = false };
            }

            // The merge runs before any change to the request. If it fails, the request stays
            // Pending and approval can be tried again.
            var mergeResult = await MergePlotFilesAsync(entity.MergeFromPlotFileId, entity.MergeToPlotFileId);

            if (!mergeResult.Success)
            {
                return new Response<bool> { IsSuccess = false, Message = mergeResult.ErrorMessage ?? "Plot file merge failed.", Result = false };
            }

            entity.ApprovedBy = _currentUserService.UserId;
            entity.ApprovedAt = DateTime.UtcNow;
            entity.ApprovedRemarks = request.ApprovedRemarks;

            entity.Status = ApprovalRequestStatus.Approved;

            // Clearing the rejection fields leaves only one decision's data on the record.
            entity.RejectedBy = null;
            entity.RejectedAt = null;
            entity.RejectedRemarks = null;

            await _repository.Update(entity);

            _logger.LogInformation("ApproveAsync Method Executed");

            return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
        }

        /// <summary>
        /// Returns a success flag and an error text instead of throwing. All four lookups happen
        /// before any write, so a missing booking or status aborts with no vouchers or plot files
        /// changed. Each plot file's booking is taken with FirstOrDefault on PlotFileId, so if
        /// several bookings match, only the first one returned is used.
        /// </summary>
        private async Task<(bool Success, string? ErrorMessage)> MergePlotFilesAsync(long mergeFromPlotFileId, long mergeToPlotFileId)
        {
            var bookingFrom = await _bookingRepository.TableNoTracking.FirstOrDefaultAsync(b => b.PlotFileId == mergeFromPlotFileId);
            if (bookingFrom == null)
            {
                return (false, "No booking found for the merge-from plot file.");
            }

            var bookingTo = await _bookingRepository.TableNoTracking.FirstOrDefaultAsync(b => b.PlotFileId == mergeToPlotFileId);
            if (bookingTo == null)
            {
                return (false, "No booking found for the merge-to plot file.");
            }

            // The paid status is found by name and IsActive flag, and its id drives which vouchers
            // move.
            var paidStatus = await _voucherStatusRepository.TableNoTracking.FirstOrDefaultAsync(s => s.Name == VoucherStatusPaid && s.IsActive);
            if (paidStatus == null)
            {
                return (false, "Voucher status 'Paid' not found. Cannot determine paid vouchers.");
            }

            var mergedPlotFileStatus = await _plotFileStatusRepository.TableNoTracking.FirstOrDefaultAsync(s => s.Name == "Merged" && s.IsActive);
            if (mergedPlotFileStatus == null)
            {
                return (false, "Plot file status 'Merged' not found. Cannot update merge-from file status.");
            }

            // Only the source booking's vouchers whose status id is the paid status are selected
            // here.
            var paidVouchers = await _voucherRepository.TableNoTracking
                .Where(v => v.BookingId == bookingFrom.Id && v.VoucherStatusId == paidStatus.Id)
                .ToListAsync();

            // Move paid vouchers to the target booking
            foreach (var voucher in paidVouchers)
            {
                // Each voucher is reassigned to the target booking and saved with its own Update
                // call.
                voucher.BookingId = bookingTo.Id;
                await _voucherRepository.Update(voucher);
            }

            // Delete unpaid vouchers from the source booking
            var remainingVouchers = await _voucherRepository.TableNoTracking
                .Where(v => v.BookingId == bookingFrom.Id)
                .ToListAsync();

            // The remaining-voucher query runs after the paid vouchers were reassigned, so it
            // returns only the source booking's other vouchers. For example, a source booking with
            // 3 paid and 2 unpaid vouchers ends with 3 moved and 2 deleted. When nothing remains,
            // Delete is not called.
            if (remainingVouchers.Count > 0)
            {
                await _voucherRepository.Delete(remainingVouchers);
            }

            // Update merge-from plot file status to Merged
            var mergeFromPlotFile = await _plotFileRepository.TableNoTracking.FirstOrDefaultAsync(p => p.Id == mergeFromPlotFileId);

            // If the source plot file is not found, its status change is skipped and the merge
            // still reports success.
            if (mergeFromPlotFile is not null)
            {
                mergeFromPlotFile.StatusId = mergedPlotFileStatus.Id;
                await _plotFileRepository.Update(mergeFromPlotFile);
            }

            // The counts logged are the number of vouchers moved and the number deleted; the
            // source id appears twice in the template.
            _logger.LogInformation(
                "Merge completed: {PaidCount} paid voucher(s) moved from plot file {FromId} to {ToId}; " +
                "{DeletedCount} unpaid voucher(s) removed; plot file {FromId} status set to Merged.",
                paidVouchers.Count, mergeFromPlotFileId, mergeToPlotFileId, remainingVouchers.Count, mergeFromPlotFileId);

            return (true, null);
        }

        /// <summary>
        /// Same Pending check as approval, but nothing is merged: rejection changes only the
        /// request record.
        /// </summary>
        public async Task<Response<bool>> RejectAsync(long id, RejectPlotFileMergeRequestDto request)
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

            // Rejection data is stamped with the current user and UTC time.
            entity.RejectedBy = _currentUserService.UserId;
            entity.RejectedAt = DateTime.UtcNow;
            entity.RejectedRemarks = request.RejectedRemarks;

            entity.Status = ApprovalRequestStatus.Rejected;

            // Approval fields are cleared so that a rejected request carries only rejection data.
            entity.ApprovedBy = null;
            entity.ApprovedAt = null;
            entity.ApprovedRemarks = null;

            await _repository.Update(entity);

            _logger.LogInformation("RejectAsync Method Executed");

            return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
        }
    }

}
