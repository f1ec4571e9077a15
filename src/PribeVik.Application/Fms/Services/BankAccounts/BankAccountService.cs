/*
 * Provides create, read, list, update and delete for bank accounts, each a thin layer over an
 * IRepository<BankAccount>, with AutoMapper converting between request DTOs, the entity and
 * response DTOs. Every method returns a Response wrapper, and a missing id yields IsSuccess false
 * with "Not Found" instead of an exception. Reads use TableNoTracking, so update and delete pass a
 * detached entity to the repository. The list path normalizes the sort key, filters, counts, then
 * pages and projects rows.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.BankAccounts.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Fms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Fms.Services.BankAccounts;

public class BankAccountService : IBankAccountService
{
    /// <summary>
    /// The single data gateway: all reads use TableNoTracking, and all writes go through Add,
    /// Update or Delete.
    /// </summary>
    private readonly IRepository<BankAccount> _repository;
    private readonly ILogger<BankAccountService> _logger;
    private readonly IMapper _mapper;

    public BankAccountService(
        IRepository<BankAccount> repository, 
        ILogger<BankAccountService> logger, 
        IMapper mapper)
    {
        _repository = repository;
        _logger = logger;
        _mapper = mapper;
    }

    public async Task<Response<CreateBankAccountResDto>> CreateAsync(CreateBankAccountReqDto request)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(CreateAsync), "Method Running");

        var entity = _mapper.Map<BankAccount>(request);
        await _repository.Add(entity);

        // Id is read after Add returns, so it shows whatever value the repository left on the
        // entity.
        _logger.LogInformation("{MethodName} {Message} Id: {Id}", nameof(CreateAsync), "Method Executed", entity.Id);
        return new() { IsSuccess = true, Message = "Created Successfully", Result = _mapper.Map<CreateBankAccountResDto>(entity) };
    }

    public async Task<Response<GetBankAccountResDto>> GetByIdAsync(long id)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(GetByIdAsync), "Method Running");

        // The type is loaded so its Name can fill BankAccountTypeName below.
        var data = await _repository.TableNoTracking
            .Include(x => x.BankAccountType)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
        {
            return new() { IsSuccess = false, Message = "Not Found", Result = null };
        }

        var result = _mapper.Map<GetBankAccountResDto>(data);
        // Set by hand after mapping; the null-conditional leaves it null when the account has no
        // type.
        result.BankAccountTypeName = data.BankAccountType?.Name;

        _logger.LogInformation("{MethodName} {Message}", nameof(GetByIdAsync), "Method Executed");
        return new() { IsSuccess = true, Message = "Fectched Successfully", Result = result };
    }

    public async Task<Response<ResponseListDto<GetBankAccountListResDto>>> GetListAsync(GetBankAccountListReqDto request)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(GetListAsync), "Method Running");

        // Known keys map to themselves and CreatedAt is an alias for CreatedDate. Any other value
        // passes through unchanged, and null becomes Id. An empty string stays empty, so OrderByIf
        // below applies no ordering.
        request.SortBy = request.SortBy switch
        {
            "Name" => "Name",
            "CurrencyCode" => "CurrencyCode",
            "IsActive" => "IsActive",
            "CreatedDate" or "CreatedAt" => "CreatedDate",
            _ => request.SortBy ?? "Id"
        };

        // Each WhereIf adds its filter only when its condition holds; Keyword matches as a
        // substring of Name.
        var query = _repository.TableNoTracking
            .Include(x => x.BankAccountType)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), x => x.Name.Contains(request.Keyword!))
            .WhereIf(request.IsActive.HasValue, x => x.IsActive == request.IsActive!.Value)
            .WhereIf(request.BankAccountTypeId.HasValue, x => x.BankAccountTypeId == request.BankAccountTypeId!.Value);

        // Counted before paging so the total covers every filtered row, not just one page.
        var totalCount = await query.CountAsync();

        // The negated SortOrder flag is passed to OrderByIf, and paging runs after ordering.
        // Select projects columns directly, so the type name is read inside the query rather than
        // by the mapper.
        var items = await query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder)
            .PageBy(request.PageNumber, request.PageSize)
            .Select(x => new GetBankAccountListResDto
            {
                Id = x.Id,
                Name = x.Name,
                BankAccountTypeId = x.BankAccountTypeId,
                BankAccountTypeName = x.BankAccountType != null ? x.BankAccountType.Name : null,
                CurrencyCode = x.CurrencyCode,
                IsActive = x.IsActive,
                CreatedDate = x.CreatedDate
            })
            .ToListAsync();

        var responseResult = new ResponseListDto<GetBankAccountListResDto>
        {
            Items = items,
            PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "")
        };

        _logger.LogInformation("{MethodName} {Message}", nameof(GetListAsync), "Method Executed");
        return new() { IsSuccess = true, Message = "Fectched Successfully", Result = responseResult };
    }

    public async Task<Response<bool>> UpdateAsync(long id, UpdateBankAccountReqDto request)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(UpdateAsync), "Method Running");

        // This read is untracked, so the mapped entity is handed to Update detached.
        var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null)
        {
            return new() { IsSuccess = false, Message = "Not Found", Result = false };
        }

        // Overwrites the loaded entity's fields with request values in place.
        _mapper.Map(request, entity);
        await _repository.Update(entity);

        _logger.LogInformation("{MethodName} {Message}", nameof(UpdateAsync), "Method Executed");
        return new() { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    public async Task<Response<bool>> DeleteAsync(long id)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(DeleteAsync), "Method Running");

        // Looked up first so a missing id returns Not Found with Result false instead of reaching
        // Delete.
        var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null)
        {
            return new() { IsSuccess = false, Message = "Not Found", Result = false };
        }

        await _repository.Delete(entity);

        _logger.LogInformation("{MethodName} {Message}", nameof(DeleteAsync), "Method Executed");
        return new() { IsSuccess = true, Message = "Deleted Successfully", Result = true };
    }
}
