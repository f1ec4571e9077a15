/*
 * Reads, lists, updates and deletes vouchers through generic repositories, and wraps each result
 * in a Response carrying IsSuccess, a message and the payload. The read methods query
 * TableNoTracking with status, type, booking and discount request loaded eagerly, then map the
 * entities to DTOs with AutoMapper. The paged list counts the filtered query before it orders and
 * pages, so the total covers all matches. Update and delete first look up the voucher without
 * tracking and report an unknown id as IsSuccess false instead of reaching the repository.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.Vouchers;

public class VoucherService : IVoucherService
{
    private readonly IRepository<Voucher> _voucherRepository;
    private readonly IRepository<VoucherStatus> _voucherStatusRepository;
    private readonly IRepository<VoucherType> _voucherTypeRepository;
    private readonly IRepository<Booking> _bookingRepository;
    private readonly IMapper _mapper;
    private readonly ILogger<VoucherService> _logger;

    public VoucherService(
        IRepository<Voucher> voucherRepository,
        IRepository<VoucherStatus> voucherStatusRepository,
        IRepository<VoucherType> voucherTypeRepository,
        IRepository<Booking> bookingRepository,
        IMapper mapper,
        ILogger<VoucherService> logger)
    {
        _voucherRepository = voucherRepository;
        _voucherStatusRepository = voucherStatusRepository;
        _voucherTypeRepository = voucherTypeRepository;
        _bookingRepository = bookingRepository;
        _mapper = mapper;
        _logger = logger;
    }

    public async Task<Response<GetVoucherResDto>> GetVoucherByIdAsync(long id)
    {
        _logger.LogInformation("GetVoucherByIdAsync Method Running");

        // The Includes load the related rows in the same query, so the mapper can take status,
        // type and booking values from the entity.
        var voucher = await _voucherRepository.TableNoTracking
            .Include(v => v.VoucherStatus)
            .Include(v => v.VoucherType)
            .Include(v => v.Booking)
            .Include(v => v.PlotFileDiscountRequest)
            .FirstOrDefaultAsync(v => v.Id == id);
        // An unknown id gives IsSuccess false with a null Result, so callers must check IsSuccess
        // before using Result.
        if (voucher == null)
        {
            return new Response<GetVoucherResDto>
            { IsSuccess = false, Message = "Not Found", Result = null };
        }

        var res = _mapper.Map<GetVoucherResDto>(voucher);

        return new Response<GetVoucherResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = res
        };
    }

    /// <summary>
    /// Overwrites request.SortBy before use, so the caller's request object holds the normalized
    /// key afterwards.
    /// </summary>
    public async Task<Response<ResponseListDto<GetVoucherListResDto>>> GetVouchersAsync(GetVoucherListReqDto request)
    {
        _logger.LogInformation("GetVouchersAsync Method Running");
        // Known column names pass through, "CreatedAt" becomes "CreatedDate" and null becomes
        // "SeqNo". Any other value, the empty string included, passes through unchanged by the
        // default arm.
        request.SortBy = request.SortBy switch
        {
            "VoucherNo" => "VoucherNo",
            "SeqNo" => "SeqNo",
            "DueDate" => "DueDate",
            "Amount" => "Amount",
            "IssueDate" => "IssueDate",
            "CreatedDate" => "CreatedDate",
            "CreatedAt" => "CreatedDate",
            _ => request.SortBy ?? "SeqNo",
        };
        // Each WhereIf adds its predicate only when its filter is set, so a request with no
        // filters matches every voucher. The keyword filter also drops vouchers that have no
        // VoucherNo.
        var query = _voucherRepository.TableNoTracking
            .Include(v => v.VoucherStatus)
            .Include(v => v.VoucherType)
            .Include(v => v.Booking)
            .Include(v => v.PlotFileDiscountRequest)
            .WhereIf(request.BookingId.HasValue, v => v.BookingId == request.BookingId!.Value)
            .WhereIf(request.VoucherStatusId.HasValue, v => v.VoucherStatusId == request.VoucherStatusId!.Value)
            .WhereIf(request.VoucherTypeId.HasValue, v => v.VoucherTypeId == request.VoucherTypeId!.Value)
            .WhereIf(request.IsActive.HasValue, v => v.IsActive == request.IsActive!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), v => v.VoucherNo != null && v.VoucherNo.Contains(request.Keyword!));

        // This count runs as its own query before paging, so it reflects every filtered row rather
        // than the rows of one page.
        int totalCount = await query.CountAsync();

        // An empty SortBy survives the switch above and makes the condition false, so the rows are
        // then paged without any ordering; the third argument is the negated SortOrder flag.
        var items = await query
            .OrderByIf(
                !string.IsNullOrEmpty(request.SortBy),
                request.SortBy, !request.SortOrder)
            .PageBy(request.PageNumber, request.PageSize)
            .ToListAsync();
        // Mapping runs in memory after ToListAsync, one entity at a time.
        var mappedItems = items.Select(v => _mapper.Map<GetVoucherListResDto>(v)).ToList();

        // The pagination info is built from the requested page number and size together with the
        // total count taken before paging.
        var res = new ResponseListDto<GetVoucherListResDto>
        {
            Items = mappedItems,
            PaginationInfo = PaginationHelper.CreatePaginationResponse(
                            request.PageNumber,
                            totalCount,
                            request.PageSize)
        };

        _logger.LogInformation("GetVouchersAsync Method Executed");

        return new Response<ResponseListDto<GetVoucherListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = res
        };

    }

    /// <summary>
    /// Returns every voucher of one booking, without paging.
    /// </summary>
    public async Task<Response<List<GetVoucherListResDto>>> GetVouchersByBookingIdAsync(long bookingId)
    {
        _logger.LogInformation("GetVouchersByBookingIdAsync Method Running");

        // The booking is checked first, so an unknown booking gives a failure, while a known
        // booking with no vouchers gives success with an empty list.
        var bookingExists = await _bookingRepository.TableNoTracking
            .AnyAsync(b => b.Id == bookingId);

        if (!bookingExists)
        {
            return new Response<List<GetVoucherListResDto>>
            {
                IsSuccess = false,
                Message = "Booking not found.",
                Result = null
            };
        }

        var vouchers = await _voucherRepository.TableNoTracking
            .Include(v => v.VoucherStatus)
            .Include(v => v.VoucherType)
            .Include(v => v.Booking)
            .Include(v => v.PlotFileDiscountRequest)
            .Where(v => v.BookingId == bookingId)
            .OrderBy(v => v.SeqNo ?? int.MaxValue)
            .ThenBy(v => v.DueDate)
            .ToListAsync();

        var mappedVouchers = vouchers
            .Select(v => _mapper.Map<GetVoucherListResDto>(v))
            .ToList();
        _logger.LogInformation("GetVouchersByBookingIdAsync Method Executed");

        return new Response<List<GetVoucherListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = mappedVouchers
        };
    }

    /// <summary>
    /// Copies only the non-null fields of the request, so this call cannot clear a discount,
    /// penalty or applied date back to null.
    /// </summary>
    public async Task<Response<bool>> UpdateVoucherAsync(long id, UpdateVoucherReqDto request)
    {
        _logger.LogInformation("UpdateVoucherAsync Method Running");

        // The voucher is loaded untracked, so the assignments below change only this in-memory
        // instance until it is passed to the repository's Update.
        var voucher = await _voucherRepository.TableNoTracking
            .FirstOrDefaultAsync(v => v.Id == id);

        if (voucher == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Update only if provided
        if (request.VoucherStatusId.HasValue)
        {
            voucher.VoucherStatusId = request.VoucherStatusId.Value;
        }

        if (request.Discount.HasValue)
        {
            voucher.Discount = request.Discount.Value;
        }

        if (request.DiscountAppliedDate.HasValue)
        {
            // The HasValue guard ensures a non-null value here, so an existing date is only ever
            // replaced, never cleared.
            voucher.DiscountAppliedDate = request.DiscountAppliedDate;
        }

        if (request.Penalty.HasValue)
        {
            voucher.Penalty = request.Penalty.Value;
        }

        if (request.PenaltyAppliedDate.HasValue)
        {
            voucher.PenaltyAppliedDate = request.PenaltyAppliedDate;
        }

        if (request.IsActive.HasValue)
        {
            voucher.IsActive = request.IsActive.Value;
        }

        // Reached whenever the voucher exists, even if the request sets no field at all.
        await _voucherRepository.Update(voucher);
        _logger.LogInformation("UpdateVoucherAsync Method Executed");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    public async Task<Response<bool>> DeleteVoucherAsync(long id)
    {
        _logger.LogInformation("DeleteVoucherAsync Method Running");

        // The lookup keeps an unknown id from reaching Delete and reports it as Not Found with
        // Result false.
        var voucher = await _voucherRepository.TableNoTracking
            .FirstOrDefaultAsync(v => v.Id == id);

        if (voucher == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Receives the untracked entity found above; how it is removed is decided inside the
        // repository.
        await _voucherRepository.Delete(voucher);
        _logger.LogInformation("DeleteVoucherAsync Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
    }
}
