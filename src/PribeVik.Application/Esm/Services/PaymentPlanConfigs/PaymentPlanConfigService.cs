/*
 * Provides create, read, list, update and delete operations for payment plan configs over a
 * generic repository, converting between the request/response DTOs and the PaymentPlanConfig
 * entity with AutoMapper. Each method reports its outcome through a Response wrapper and signals
 * not-found or duplicate-code cases with IsSuccess false instead of throwing. Reads go through the
 * no-tracking query source, and writes are handed to the repository's Add, Update and Delete.
 * Create and update both keep Code unique by querying for another row with the same code before
 * writing.
 */
using AutoMapper;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Requests;
using PribeVik.Common.Models.Responses;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.PaymentPlanConfigs;

public class PaymentPlanConfigService : IPaymentPlanConfigService
{
    private readonly IRepository<PaymentPlanConfig> _paymentPlanConfigRepository;
    private readonly ILogger<PaymentPlanConfigService> _logger;
    private readonly IMapper _mapper;

    public PaymentPlanConfigService(
        IRepository<PaymentPlanConfig> paymentPlanConfigRepository,
        ILogger<PaymentPlanConfigService> logger,
        IMapper mapper)
    {
        _paymentPlanConfigRepository = paymentPlanConfigRepository;
        _logger = logger;
        _mapper = mapper;
    }

    public async Task<Response<CreatePaymentPlanConfigResDto>> CreatePaymentPlanConfigAsync(CreatePaymentPlanConfigReqDto request)
    {
        _logger.LogInformation("CreatePaymentPlanConfigAsync Method Running");

        // Check if code already exists
        var existingConfig = await _paymentPlanConfigRepository.TableNoTracking
            .FirstOrDefaultAsync(p => p.Code == request.Code);

        // Any existing row with this code rejects the request, active or not, because the lookup
        // filters on Code alone.
        if (existingConfig != null)
        {
            return new Response<CreatePaymentPlanConfigResDto>
            {
                IsSuccess = false,
                Message = $"Payment plan config with code '{request.Code}' already exists.",
                Result = null
            };
        }

        // The AutoMapper profile for this request type builds the entity, which is then passed to
        // Add. The same instance is mapped again for the response, so any values Add assigns to
        // it, such as the Id logged below, appear in the result.
        PaymentPlanConfig paymentPlanConfig = _mapper.Map<PaymentPlanConfig>(request);
        await _paymentPlanConfigRepository.Add(paymentPlanConfig);

        _logger.LogInformation($"{nameof(CreatePaymentPlanConfigAsync)} Method Executed - Payment plan config created with ID: {paymentPlanConfig.Id}");

        return new Response<CreatePaymentPlanConfigResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreatePaymentPlanConfigResDto>(paymentPlanConfig)
        };
    }

    public async Task<Response<GetPaymentPlanConfigResDto>> GetPaymentPlanConfigByIdAsync(long id)
    {
        _logger.LogInformation("GetPaymentPlanConfigByIdAsync Method Running");

        PaymentPlanConfig? data = await _paymentPlanConfigRepository.TableNoTracking
            .FirstOrDefaultAsync(p => p.Id == id);

        // A missing Id gives a Not Found response with a null Result rather than an exception.
        if (data == null)
        {
            return new Response<GetPaymentPlanConfigResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        GetPaymentPlanConfigResDto result = _mapper.Map<GetPaymentPlanConfigResDto>(data);
        return new Response<GetPaymentPlanConfigResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    public async Task<Response<ResponseListDto<GetPaymentPlanConfigListResDto>>> GetPaymentPlanConfigsAsync(GetPaymentPlanConfigListReqDto request)
    {
        _logger.LogInformation("GetPaymentPlanConfigsAsync Method Running");

        // Normalize SortBy to handle API name variations
        string normalizedSortBy = request.SortBy switch
        {
            "Code" => "Code",
            "Name" => "Name",
            "DownPaymentPercentage" => "DownPaymentPercentage",
            "YearsDuration" => "YearsDuration",
            "TotalInstallments" => "TotalInstallments",
            "CreatedDate" => "CreatedDate",
            "CreatedAt" => "CreatedDate",
            "IsActive" => "IsActive",
            _ => request.SortBy ?? "Id"
        };

        // Known names map to themselves and CreatedAt maps to CreatedDate. Any other value passes
        // through unchanged, and only null becomes Id. For example, a null SortBy sorts by Id,
        // while an empty string stays empty and so skips ordering below. The request is
        // overwritten so later steps read the normalized name.
        request.SortBy = normalizedSortBy;
        var result = new ResponseListDto<GetPaymentPlanConfigListResDto>();

        // WhereIf adds each predicate only when its condition holds, so unset filters leave the
        // query unrestricted. Keyword matches a substring of Code, Name or Description, and
        // CreatedFrom and CreatedTo are inclusive bounds.
        var query = _paymentPlanConfigRepository.TableNoTracking
            .WhereIf(request.Id.HasValue, p => p.Id == request.Id)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword),
                p => (p.Code != null && p.Code.Contains(request.Keyword)) ||
                     (p.Name != null && p.Name.Contains(request.Keyword)) ||
                     (p.Description != null && p.Description.Contains(request.Keyword)))
            .WhereIf(request.IsActive.HasValue, p => p.IsActive == request.IsActive.Value)
            .WhereIf(request.CreatedFrom.HasValue, p => p.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo.HasValue, p => p.CreatedDate <= request.CreatedTo!.Value);

        // The count runs before ordering and paging so the total covers every filtered row, not
        // just the returned page.
        var totalCount = await query.CountAsync();

        // Ordering is applied only when SortBy is non-empty, and SortOrder is passed negated as
        // the direction argument.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

        // Paging runs after ordering, and the Select projection builds the list items inside the
        // query, so only these columns are read and TenantId is not part of the list result.
        var items = await query.PageBy(request.PageNumber, request.PageSize)
            .Select(p => new GetPaymentPlanConfigListResDto
            {
                Id = p.Id,
                Code = p.Code,
                Name = p.Name,
                Description = p.Description,
                SplitDownPayment = p.SplitDownPayment,
                DownPaymentPercentage = p.DownPaymentPercentage,
                YearsDuration = p.YearsDuration,
                FrequencyUnit = p.FrequencyUnit,
                TotalInstallments = p.TotalInstallments,
                IsActive = p.IsActive,
                CreatedDate = p.CreatedDate,
                CreatedBy = p.CreatedBy,
                ModifiedDate = p.ModifiedDate,
                ModifiedBy = p.ModifiedBy
            }).ToListAsync();

        result.Items = items;

        // Create pagination information
        result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "");

        _logger.LogInformation("GetPaymentPlanConfigsAsync Method Executed");

        return new Response<ResponseListDto<GetPaymentPlanConfigListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    /// <summary>
    /// Result is true only after the repository Update call. The not-found and duplicate-code cases
    /// return Result false with IsSuccess false.
    /// </summary>
    public async Task<Response<bool>> UpdatePaymentPlanConfigAsync(long id, UpdatePaymentPlanConfigReqDto request)
    {
        _logger.LogInformation("UpdatePaymentPlanConfigAsync Method Running");

        var existingConfig = await _paymentPlanConfigRepository.TableNoTracking
            .FirstOrDefaultAsync(p => p.Id == id);

        if (existingConfig == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Check if code already exists for another entity
        if (existingConfig.Code != request.Code)
        {
            // This check runs only when the code changes, and it excludes the row being updated by
            // Id so a config never conflicts with itself.
            var duplicateConfig = await _paymentPlanConfigRepository.TableNoTracking
                .FirstOrDefaultAsync(p => p.Code == request.Code && p.Id != id);

            if (duplicateConfig != null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = $"Payment plan config with code '{request.Code}' already exists.",
                    Result = false
                };
            }
        }

        // AutoMapper copies the request onto the already-loaded entity in place instead of
        // creating a new one, so the instance passed to Update keeps its Id from the database.
        _mapper.Map(request, existingConfig);
        await _paymentPlanConfigRepository.Update(existingConfig);

        _logger.LogInformation("UpdatePaymentPlanConfigAsync Method Executed");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    public async Task<Response<bool>> DeletePaymentPlanConfigAsync(long id)
    {
        _logger.LogInformation("DeletePaymentPlanConfigAsync Method Running");

        PaymentPlanConfig? data = await _paymentPlanConfigRepository.TableNoTracking
            .FirstOrDefaultAsync(p => p.Id == id);

        // The row is loaded first so that a missing Id produces Not Found, and the loaded instance
        // itself is what Delete receives.
        if (data == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        await _paymentPlanConfigRepository.Delete(data);

        _logger.LogInformation("DeletePaymentPlanConfigAsync Method Executed");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
    }
}
