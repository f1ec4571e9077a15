/*
 * Provides create, read, list, update and delete for GL accounts over an IRepository<GlAccount>,
 * with AutoMapper translating request DTOs to the entity and the entity to response DTOs. Results
 * come back in a Response wrapper, and an unknown id gives IsSuccess false with "Not Found" rather
 * than an exception. All lookups are untracked, so update and delete hand a detached entity to the
 * repository. Listing normalizes the sort key, applies optional filters and counts matches, then
 * orders, pages and projects.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlAccounts.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Fms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Fms.Services.GlAccounts;

public class GlAccountService : IGlAccountService
{
    /// <summary>
    /// The only data access point: TableNoTracking for reads, and Add, Update and Delete for
    /// writes.
    /// </summary>
    private readonly IRepository<GlAccount> _repository;
    private readonly ILogger<GlAccountService> _logger;
    private readonly IMapper _mapper;

    public GlAccountService(
        IRepository<GlAccount> repository, 
        ILogger<GlAccountService> logger, 
        IMapper mapper)
    {
        _repository = repository;
        _logger = logger;
        _mapper = mapper;
    }

    public async Task<Response<CreateGlAccountResDto>> CreateAsync(CreateGlAccountReqDto request)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(CreateAsync), "Method Running");

        var entity = _mapper.Map<GlAccount>(request);
        await _repository.Add(entity);

        // Logs the Id present on the entity once Add has completed.
        _logger.LogInformation("{MethodName} {Message} Id: {Id}", nameof(CreateAsync), "Method Executed", entity.Id);
        return new() { IsSuccess = true, Message = "Created Successfully", Result = _mapper.Map<CreateGlAccountResDto>(entity) };
    }

    public async Task<Response<GetGlAccountResDto>> GetByIdAsync(long id)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(GetByIdAsync), "Method Running");

        // The type is included so its Name is available for GlAccountTypeName.
        var data = await _repository.TableNoTracking
            .Include(x => x.GlAccountType)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data is null)
        {
            return new() { IsSuccess = false, Message = "Not Found", Result = null };
        }

        var result = _mapper.Map<GetGlAccountResDto>(data);
        // Filled after mapping; null when the account has no loaded type.
        result.GlAccountTypeName = data.GlAccountType?.Name;

        _logger.LogInformation("{MethodName} {Message}", nameof(GetByIdAsync), "Method Executed");
        return new() { IsSuccess = true, Message = "Fectched Successfully", Result = result };
    }

    public async Task<Response<ResponseListDto<GetGlAccountListResDto>>> GetListAsync(GetGlAccountListReqDto request)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(GetListAsync), "Method Running");

        // Example: AccountCode stays AccountCode, CreatedAt becomes CreatedDate, null becomes Id,
        // and an unknown key such as Balance passes through unchanged to OrderByIf. An empty
        // string is kept, which makes OrderByIf skip ordering.
        request.SortBy = request.SortBy switch
        {
            "AccountCode" => "AccountCode",
            "AccountName" => "AccountName",
            "IsActive" => "IsActive",
            "CreatedDate" or "CreatedAt" => "CreatedDate",
            _ => request.SortBy ?? "Id"
        };

        // Filters are added only when set. Keyword matches a substring of either AccountCode or
        // AccountName, so one term searches both.
        var query = _repository.TableNoTracking
            .Include(x => x.GlAccountType)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), x => x.AccountCode.Contains(request.Keyword!) || x.AccountName.Contains(request.Keyword!))
            .WhereIf(request.IsActive.HasValue, x => x.IsActive == request.IsActive!.Value)
            .WhereIf(request.GlAccountTypeId.HasValue, x => x.GlAccountTypeId == request.GlAccountTypeId!.Value);

        // Total of all filtered rows, taken before paging for the pagination info.
        var totalCount = await query.CountAsync();

        // Sort direction comes from the negated SortOrder flag. The Select projection reads the
        // type name inside the query and yields null when no type is linked.
        var items = await query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder)
            .PageBy(request.PageNumber, request.PageSize)
            .Select(x => new GetGlAccountListResDto
            {
                Id = x.Id,
                AccountCode = x.AccountCode,
                AccountName = x.AccountName,
                GlAccountTypeId = x.GlAccountTypeId,
                GlAccountTypeName = x.GlAccountType != null ? x.GlAccountType.Name : null,
                IsActive = x.IsActive
            })
            .ToListAsync();

        _logger.LogInformation("{MethodName} {Message}", nameof(GetListAsync), "Method Executed");

        var responseResult = new ResponseListDto<GetGlAccountListResDto>
        {
            Items = items,
            PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "")
        };

        return new() { IsSuccess = true, Message = "Fectched Successfully", Result = responseResult };
    }

    public async Task<Response<bool>> UpdateAsync(long id, UpdateGlAccountReqDto request)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(UpdateAsync), "Method Running");

        // This fetch is untracked, so the entity passed to Update is detached.
        var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null)
        {
            return new() { IsSuccess = false, Message = "Not Found", Result = false };
        }

        // Writes request values over the fetched entity in place before it is handed to Update.
        _mapper.Map(request, entity);
        await _repository.Update(entity);

        _logger.LogInformation("{MethodName} {Message}", nameof(UpdateAsync), "Method Executed");
        return new() { IsSuccess = true, Message = "Updated Successfully", Result = true };
    }

    public async Task<Response<bool>> DeleteAsync(long id)
    {
        _logger.LogInformation("{MethodName} {Message}", nameof(DeleteAsync), "Method Running");

        // Existence check first: a missing id returns Not Found with Result false, and Delete is
        // never called.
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
