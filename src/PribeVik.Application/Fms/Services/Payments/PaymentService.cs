/*
 * Serves create, fetch, list, update and delete operations for Payment entities, and wraps every
 * outcome in a Response carrying a success flag, a message and a result. Each method reads or
 * writes through the injected Payment repository and uses AutoMapper to turn request DTOs into
 * entities and entities into response DTOs. Reads go through the repository's no-tracking query. A
 * lookup by id that finds nothing returns IsSuccess false with a "Not Found" message instead of
 * throwing. The list method filters, counts, sorts and pages, in that order.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.Payments.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Fms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Fms.Services.Payments;

public class PaymentService : IPaymentService
{
    private readonly IRepository<Payment> _paymentRepository;
    private readonly ILogger<PaymentService> _logger;
    private readonly IMapper _mapper;

    public PaymentService(IRepository<Payment> paymentRepository, ILogger<PaymentService> logger, IMapper mapper)
    {
        _paymentRepository = paymentRepository;
        _logger = logger;
        _mapper = mapper;
    }


    /// <summary>
    /// Maps the request into a new Payment, passes it to the repository's Add, then maps that same
    /// instance into the response DTO. The Id that is logged and returned is whatever the entity
    /// holds after Add completes.
    /// </summary>
    public async Task<Response<CreatePaymentResDto>> CreatePaymentAsync(CreatePaymentReqDto request)
    {
        _logger.LogInformation($"{nameof(CreatePaymentAsync)} Method Running");

        var payment = _mapper.Map<Payment>(request);
        await _paymentRepository.Add(payment);

        _logger.LogInformation($"{nameof(CreatePaymentAsync)} Method Executed - Payment created with ID: {payment.Id}");

        return new Response<CreatePaymentResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreatePaymentResDto>(payment)
        };
    }

    public async Task<Response<GetPaymentResDto>> GetPaymentByIdAsync(long id)
    {
        _logger.LogInformation($"{nameof(GetPaymentByIdAsync)} Method Running");

        // Eager-loads five related entities so they are present on the entity when the mapper
        // builds the DTO.
        var payment = await _paymentRepository.TableNoTracking
            .Include(p => p.Party)
            .Include(p => p.PaymentMethod)
            .Include(p => p.PaymentStatus)
            .Include(p => p.PaymentInstrumentMethod)
            .Include(p => p.PaymentClearingStatus)
            .FirstOrDefaultAsync(p => p.Id == id);

        // An unknown id yields IsSuccess false and a null Result, so callers must check IsSuccess
        // before reading Result.
        if (payment == null)
        {
            return new Response<GetPaymentResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        var paymentDto = _mapper.Map<GetPaymentResDto>(payment);

        return new Response<GetPaymentResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = paymentDto
        };
    }

    public async Task<Response<ResponseListDto<GetPaymentListResDto>>> GetPaymentsAsync(GetPaymentListReqDto request)
    {
        _logger.LogInformation($"{nameof(GetPaymentsAsync)} Method Running");

        // Normalises the sort key. Listed names map to themselves and "CreatedAt" becomes
        // "CreatedDate". Any other non-null value passes through unchanged, and null becomes "Id".
        // For example, "CreatedAt" gives "CreatedDate", "Foo" stays "Foo", and null gives "Id".
        request.SortBy = request.SortBy switch
        {
            "Name" => "Name",
            "CreatedDate" => "CreatedDate",
            "CreatedAt" => "CreatedDate",
            "IsActive" => "IsActive",
            "PaymentDate" => "PaymentDate",
            "Amount" => "Amount",
            "IsCredit" => "IsCredit",
            _ => request.SortBy ?? "Id"
        };

        var responseList = new ResponseListDto<GetPaymentListResDto>();
        // Each WhereIf pairs a check that a request field is set with its predicate. All range
        // bounds are inclusive (>= and <=). The keyword match skips payments whose Name is null.
        // Only three related entities are included here, against five for the single fetch.
        var query = _paymentRepository.TableNoTracking
            .Include(p => p.Party)
            .Include(p => p.PaymentMethod)
            .Include(p => p.PaymentStatus)
            .WhereIf(request.Id is not null, p => p.Id == request.Id)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), p => p.Name != null && p.Name.Contains(request.Keyword!))
            .WhereIf(request.IsActive != null, p => p.IsActive == request.IsActive!.Value)
            .WhereIf(request.IsCredit != null, p => p.IsCredit == request.IsCredit!.Value)
            .WhereIf(request.PartyId != null, p => p.PartyId == request.PartyId!.Value)
            .WhereIf(request.PaymentDateFrom != null, p => p.PaymentDate >= request.PaymentDateFrom!.Value)
            .WhereIf(request.PaymentDateTo != null, p => p.PaymentDate <= request.PaymentDateTo!.Value)
            .WhereIf(request.AmountMin != null, p => p.Amount >= request.AmountMin!.Value)
            .WhereIf(request.AmountMax != null, p => p.Amount <= request.AmountMax!.Value)
            .WhereIf(request.PaymentMethodId != null, p => p.PaymentMethodId == request.PaymentMethodId!.Value)
            .WhereIf(request.PaymentStatusId != null, p => p.PaymentStatusId == request.PaymentStatusId!.Value)
            .WhereIf(request.CreatedFrom != null, p => p.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo != null, p => p.CreatedDate <= request.CreatedTo!.Value);

        // Counts before ordering and paging, so recordCount is the total of all filtered rows
        // rather than the size of one page. The pagination info is built from this total.
        var recordCount = await query.CountAsync();

        // An empty SortBy survives the switch as "" because it is not null, so the condition is
        // false in that case. SortOrder is passed negated.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder);

        var payments = await query.PageBy(request.PageNumber, request.PageSize).ToListAsync();

        var paymentDtos = _mapper.Map<List<GetPaymentListResDto>>(payments);

        responseList.Items = paymentDtos;
        responseList.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, recordCount, request.PageSize);

        _logger.LogInformation($"{nameof(GetPaymentsAsync)} Method Executed");

        return new Response<ResponseListDto<GetPaymentListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = responseList
        };
    }

    public async Task<Response<bool>> UpdatePaymentAsync(long id, UpdatePaymentReqDto request)
    {
        _logger.LogInformation($"{nameof(UpdatePaymentAsync)} Method Running");

        // Loads without includes and without tracking. The mapper then copies request members onto
        // this existing instance, so any member the mapping does not set keeps its loaded value
        // before Update is called.
        var payment = await _paymentRepository.TableNoTracking.FirstOrDefaultAsync(p => p.Id == id);
        if (payment == null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }

        _mapper.Map(request, payment);
        await _paymentRepository.Update(payment);

        _logger.LogInformation($"{nameof(UpdatePaymentAsync)} Method Executed");

        return new Response<bool> { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    public async Task<Response<bool>> DeletePaymentAsync(long id)
    {
        _logger.LogInformation($"{nameof(DeletePaymentAsync)} Method Running");

        // Checks that the id exists before calling Delete, so an unknown id returns "Not Found"
        // with Result false instead of reaching the repository.
        var payment = await _paymentRepository.TableNoTracking.FirstOrDefaultAsync(p => p.Id == id);
        if (payment == null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }

        await _paymentRepository.Delete(payment);

        _logger.LogInformation($"{nameof(DeletePaymentAsync)} Method Executed");

        return new Response<bool> { IsSuccess = true, Message = "Deleted Successfully", Result = true };
    }
}
