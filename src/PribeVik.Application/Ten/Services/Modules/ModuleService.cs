/*
 * Creates, reads, lists, updates and deletes Module entities through IRepository, using AutoMapper
 * to convert between DTOs and entities. Every method wraps its outcome in a Response with
 * IsSuccess and Message. A missing id produces IsSuccess false with "Not Found" instead of an
 * exception. Listing takes four steps in order: normalize the sort name, apply the optional
 * filters, count the matches, then order, page and project them.
 */
using System.Linq.Expressions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Modules.Dtos;
using PribeVik.Domain.Ten.Entities;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Ten.Services.Modules;

public class ModuleService : IModuleService
{
   private readonly IRepository<Module> _moduleRepository;
   private readonly ILogger<ModuleService> _logger;
   private readonly IMapper _mapper;
   public ModuleService(IRepository<Module> moduleRepository, ILogger<ModuleService> logger, IMapper mapper)
   {
        _moduleRepository = moduleRepository;
        _logger = logger;
        _mapper = mapper;
   }
   public async Task<Response<CreateModuleResDto>> CreateModuleAsync(CreateModuleReqDto request)
   {

        _logger.LogInformation("CreateModuleAsync Method Running");
        // Logs "CreateModuleAsync" only after Add returns. Result is mapped from the entity rather
        // than the request, so it reflects the module as it stands after Add.
        Module module = _mapper.Map<Module>(request);
        await _moduleRepository.Add(module);
        _logger.LogInformation($"{nameof(CreateModuleAsync)} {ApplicationConstants.METHOD_EXECUTED} - Module created with ID: {module.Id}");
        return new Response<CreateModuleResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<CreateModuleResDto>(module)
        };
   }
   public async Task<Response<GetModuleResDto>> GetModuleByIdAsync(long id)
   {
        _logger.LogInformation("GetModuleByIdAsync Method Running");
        // Returns null for an unknown id, which leads into the "Not Found" branch below.
        var module = await _moduleRepository.TableNoTracking.FirstOrDefaultAsync(m => m.Id == id);
        if (module == null)
        {
            return new Response<GetModuleResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }
        var getModuleDto = _mapper.Map<GetModuleResDto>(module);
        return new Response<GetModuleResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = getModuleDto
        };
   }
   public async Task<Response<ResponseListDto<GetModuleListResDto>>> GetModulesAsync(GetModuleListReqDto request)
   {
      _logger.LogInformation("GetModulesAsync Method Running");
      List<GetModuleListResDto> items;
         // Maps accepted names to entity property names, with "CreatedAt" as an alias for
         // CreatedDate. Matching is case-sensitive, so "name" passes through unchanged. Any other
         // non-null value is kept as given, and only null becomes "Id". For example, "CreatedAt"
         // becomes "CreatedDate" and null becomes "Id". An empty string survives, because ??
         // replaces only null.
         request.SortBy = request.SortBy switch
         {
            "Name" => nameof(Module.Name),
            "Code" => nameof(Module.Code),
            "SequenceNumber" => nameof(Module.SequenceNumber),
            "IsActive" => nameof(Module.IsActive),
            "IsVisible" => nameof(Module.IsVisible),
            "CreatedDate" => nameof(Module.CreatedDate),
            "CreatedAt" => nameof(Module.CreatedDate),
            _ => request.SortBy ?? nameof(Module.Id)
         };
      ResponseListDto<GetModuleListResDto> result = new ();
      // Each filter is added only when its request value is set. The keyword matches a module if
      // Name, Code or Description contains it. The null checks keep a missing column from
      // excluding a module that matches on another column.
      var query = _moduleRepository.TableNoTracking
            .WhereIf(request.Id.HasValue, m => m.Id == request.Id)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), m =>
                (m.Name != null && m.Name.Contains(request.Keyword!)) ||
                (m.Code != null && m.Code.Contains(request.Keyword!)) ||
                (m.Description != null && m.Description.Contains(request.Keyword!)))
            .WhereIf(request.IsActive.HasValue, m => m.IsActive == request.IsActive!.Value)
            .WhereIf(request.IsVisible.HasValue, m => m.IsVisible == request.IsVisible!.Value)
            .WhereIf(request.CreatedFrom.HasValue, m => m.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo.HasValue, m => m.CreatedDate <= request.CreatedTo!.Value);

      // The count runs before ordering and paging, so totalCount is the total number of filtered
      // matches, not the size of one page.
      var totalCount = await query.CountAsync();

      // An empty SortBy, which the switch lets through, skips ordering here. The direction flag
      // passed is the negation of request.SortOrder.
      query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder);
      // The Select projection is part of the EF Core query, so only the listed columns are read
      // for the requested page.
      items = await query.PageBy(request.PageNumber, request.PageSize).Select(m => new GetModuleListResDto
      {
         Id = m.Id,
         Name = m.Name,
         Code = m.Code,
         Description = m.Description,
         BaseUrl = m.BaseUrl,
         Icon = m.Icon,
         Color = m.Color,
         SequenceNumber = m.SequenceNumber,
         IsActive = m.IsActive,
         IsVisible = m.IsVisible,
         CreatedDate = m.CreatedDate,
         CreatedBy = m.CreatedBy,
         ModifiedDate = m.ModifiedDate,
         ModifiedBy = m.ModifiedBy
      }).ToListAsync();
      result.Items = items;
      result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "");
      _logger.LogInformation("GetModulesAsync Method Executed");
      return new Response<ResponseListDto<GetModuleListResDto>>
      {
         IsSuccess = true,
         Message = "Fectched Successfully",
         Result = result
      };
   }
   public async Task<Response<bool>> UpdateModuleAsync(long id, UpdateModuleReqDto request)
   {
        _logger.LogInformation("UpdateModuleAsync Method Running");
        // Uses the same lookup as GetModuleByIdAsync. An unknown id returns Result false and never
        // calls Update.
        var module = await _moduleRepository.TableNoTracking.FirstOrDefaultAsync(m => m.Id == id);
        if (module == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }
        // AutoMapper copies the request onto the loaded instance. Properties the mapping leaves
        // alone keep their stored values before Update saves the entity.
        _mapper.Map(request, module);
        await _moduleRepository.Update(module);
        _logger.LogInformation("UpdateModuleAsync Method Executed");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
   }
   public async Task<Response<bool>> DeleteModuleAsync(long id)
   {
        _logger.LogInformation("DeleteModuleAsync Method Running");
        // An unknown id returns Result false without calling Delete. Otherwise the loaded entity
        // is handed to Delete.
        var module = await _moduleRepository.TableNoTracking.FirstOrDefaultAsync(m => m.Id == id);
        if (module == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }
        await _moduleRepository.Delete(module);
        _logger.LogInformation("DeleteModuleAsync Method Executed");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
   }
}
