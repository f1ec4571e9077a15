/*
 * Manages base price rules, each tied to a plot size and a plot use type: create, fetch by id, a
 * filtered and paged listing, a report export, update and delete. Every read goes through the
 * repository's no-tracking query, so each change is written back by an explicit Add, Update or
 * Delete call on the repository. Before a rule is created as active or updated to active, the
 * shared deactivation helper turns off the other active rules for the same plot size and use type
 * pair. The report export calls the listing method with one large page and passes its items to the
 * report renderer.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace PribeVik.Application.Esm.Services.BasePriceRules
{
    public class BasePriceRuleService : IBasePriceRuleService
    {
        private readonly IRepository<BasePriceRule> _basePriceRuleRepository;
        private readonly ILogger<BasePriceRuleService> _logger;
        private readonly IMapper _mapper;
        /// <summary>
        /// Used only by the report download, which hands it the listing rows and the requested
        /// output format.
        /// </summary>
        private readonly IReportRenderer _reportRenderer;

        public BasePriceRuleService(IRepository<BasePriceRule> basePriceRuleRepository,
                                 ILogger<BasePriceRuleService> logger,
                               IMapper mapper,
                               IReportRenderer reportRenderer)
        {
            _basePriceRuleRepository = basePriceRuleRepository;
            _logger = logger;
            _mapper = mapper;
            _reportRenderer = reportRenderer;
        }

        /// <summary>
        /// Deactivation runs before the duplicate lookup, so an active request clears the other
        /// active rules for its pair even when it ends up returning or reactivating an existing
        /// rule. A match needs the same plot size, use type and exact base price.
        /// </summary>
        public async Task<Response<CreateBasePriceRuleResDto>> CreateBasePriceRuleAsync(CreateBasePriceRuleReqDto request)
        {
            _logger.LogInformation("CreateBasePriceRuleAsync Method Running");

            // If this rule is being created as active, deactivate other active rules for same PlotSizeId + PlotUseTypeId
            if (request.IsActive)
            {
                await DeactivateOtherActiveRulesAsync(request.PlotSizeId, request.PlotUseTypeId, null);
            }

            // Check if a rule with the same PlotSizeId, PlotUseTypeId, and BasePrice already exists
            var existingWithSamePrice = await _basePriceRuleRepository.TableNoTracking
                .FirstOrDefaultAsync(b => 
                    b.PlotSizeId == request.PlotSizeId && 
                    b.PlotUseTypeId == request.PlotUseTypeId && 
                    b.BasePrice == request.BasePrice);

            // A matching rule is never duplicated. Either it is returned as is, or it is
            // reactivated and returned.
            if (existingWithSamePrice != null)
            {
                // If found and already active, or an inactive rule is asked for, return the existing rule
                if (existingWithSamePrice.IsActive || !request.IsActive)
                {
                    _logger.LogInformation($"CreateBasePriceRuleAsync - Rule with same price already exists, returning existing");
                    // No fields from the request are applied here. For example, an inactive
                    // request for price 100 that matches an active rule at price 100 gets back
                    // that active rule unchanged.
                    return new Response<CreateBasePriceRuleResDto>
                    {
                        IsSuccess = true,
                        Message = existingWithSamePrice.IsActive ? "Rule with same price already exists and is active." : "Rule with same price already exists.",
                        Result = _mapper.Map<CreateBasePriceRuleResDto>(existingWithSamePrice)
                    };
                }

                // If found but not active, activate it
                var existingToActivate = await _basePriceRuleRepository.TableNoTracking
                    .FirstOrDefaultAsync(b => b.Id == existingWithSamePrice.Id);
                
                // The rule is reloaded by Id as a fresh untracked copy. It is null only if the row
                // disappeared after the first query, and then control falls through to create a
                // new rule.
                if (existingToActivate != null)
                {
                    existingToActivate.IsActive = true;
                    // The entity is untracked, so setting IsActive has no effect until this
                    // explicit Update call.
                    await _basePriceRuleRepository.Update(existingToActivate);
                    _logger.LogInformation($"CreateBasePriceRuleAsync - Existing rule activated with ID: {existingToActivate.Id}");
                    return new Response<CreateBasePriceRuleResDto>
                    {
                        IsSuccess = true,
                        Message = "Existing rule with same price found and activated.",
                        Result = _mapper.Map<CreateBasePriceRuleResDto>(existingToActivate)
                    };
                }
            }

            // If not found, create new one
            var basePriceRule = _mapper.Map<BasePriceRule>(request);
            // The Id that is logged and mapped below is read from the entity after Add.
            await _basePriceRuleRepository.Add(basePriceRule);

            _logger.LogInformation($"{nameof(CreateBasePriceRuleAsync)} Method Executed - Base price rule created with ID: {basePriceRule.Id}");
            return new Response<CreateBasePriceRuleResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateBasePriceRuleResDto>(basePriceRule)
            };
        }

        /// <summary>
        /// Loads every active rule for the pair, skipping excludeId when it is given, and writes
        /// each one back inactive with its own Update call. Create passes null, so nothing is
        /// excluded. If no rules match, nothing is written.
        /// </summary>
        private async Task DeactivateOtherActiveRulesAsync(long plotSizeId, long plotUseTypeId, long? excludeId)
        {
            var activeRules = await _basePriceRuleRepository.TableNoTracking
                .Where(b => b.PlotSizeId == plotSizeId 
                         && b.PlotUseTypeId == plotUseTypeId 
                         && b.IsActive 
                         && (excludeId == null || b.Id != excludeId.Value))
                .ToListAsync();

            foreach (var rule in activeRules)
            {
                rule.IsActive = false;
                await _basePriceRuleRepository.Update(rule);
            }
        }

        /// <summary>
        /// A missing id returns IsSuccess false with a null Result instead of throwing.
        /// </summary>
        public async Task<Response<GetBasePriceRuleResDto>> GetBasePriceRuleByIdAsync(long id)
        {
            _logger.LogInformation("GetBasePriceRuleByIdAsync Method Running");

            var data = await _basePriceRuleRepository.TableNoTracking
                 .Include(b => b.PlotSize)
                 .Include(b => b.PlotUseType)
                 .FirstOrDefaultAsync(b => b.Id == id);

            if (data == null)
            {
                return new Response<GetBasePriceRuleResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var resultDto = _mapper.Map<GetBasePriceRuleResDto>(data);
            // The related names come from the included navigations and stay null when a navigation
            // is absent.
            resultDto.PlotSizeName = data.PlotSize?.Name;
            resultDto.PlotUseTypeName = data.PlotUseType?.Name;

            return new Response<GetBasePriceRuleResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = resultDto
            };
        }

        public async Task<Response<ResponseListDto<GetBasePriceRuleListResDto>>> GetBasePriceRulesAsync(GetBasePriceRuleListReqDto request)
        {
            _logger.LogInformation("GetBasePriceRulesAsync Method Running");

            // Known names map to themselves and "CreatedAt" maps to "CreatedDate". Any other
            // non-null value passes through unchanged, and null becomes "Id". For example, null
            // gives "Id", "CreatedAt" gives "CreatedDate" and "Foo" stays "Foo".
            request.SortBy = request.SortBy switch
            {
                "BasePrice" => "BasePrice",
                "CreatedDate" => "CreatedDate",
                "CreatedAt" => "CreatedDate",
                "IsActive" => "IsActive",
                _ => request.SortBy ?? "Id"
            };

            var resultDto = new ResponseListDto<GetBasePriceRuleListResDto>();

            var query = _basePriceRuleRepository.TableNoTracking
                .Include(b => b.PlotSize)
                .Include(b => b.PlotUseType)
                .WhereIf(request.Id.HasValue, b => b.Id == request.Id)
                .WhereIf(request.IsActive.HasValue, b => b.IsActive == request.IsActive!.Value)
                .WhereIf(request.PlotSizeId.HasValue, b => b.PlotSizeId == request.PlotSizeId!.Value)
                .WhereIf(request.PlotUseTypeId.HasValue, b => b.PlotUseTypeId == request.PlotUseTypeId!.Value)
                .WhereIf(request.CreatedFrom.HasValue, b => b.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, b => b.CreatedDate <= request.CreatedTo!.Value);

            // The count runs before ordering and paging, so totalCount covers every filtered row,
            // not just the returned page.
            var totalCount = await query.CountAsync();

            // After the switch above, SortBy is never null, so ordering is skipped only when
            // SortBy is an empty string. SortOrder is negated before it is passed on.
            query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

            // The projection builds the DTO inside the query and guards each related name against
            // a missing navigation.
            var result = await query
                .PageBy(request.PageNumber, request.PageSize)
                .Select(b => new GetBasePriceRuleListResDto
                {
                    Id = b.Id,
                    BasePrice = b.BasePrice,
                    IsActive = b.IsActive,
                    PlotSizeId = b.PlotSizeId,
                    PlotSizeName = b.PlotSize != null ? b.PlotSize.Name : null,
                    PlotUseTypeId = b.PlotUseTypeId,
                    PlotUseTypeName = b.PlotUseType != null ? b.PlotUseType.Name : null,
                   
                    CreatedDate = b.CreatedDate,
                    CreatedBy = b.CreatedBy,
                    ModifiedDate = b.ModifiedDate,
                    ModifiedBy = b.ModifiedBy
                })
                .ToListAsync();

            resultDto.Items = result;
            // Paging metadata is built from the requested page number and size together with the
            // unpaged total.
            resultDto.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize);
            _logger.LogInformation("GetBasePriceRulesAsync Method Executed");

            return new Response<ResponseListDto<GetBasePriceRuleListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = resultDto

            };
        }

        /// <summary>
        /// The export reuses the listing with page 1 and page size 50000. It passes no SortBy, so
        /// the listing orders by "Id", and it does not pass the Id filter.
        /// </summary>
        public async Task<Response<byte[]>> DownloadBasePriceRuleReportAsync(BasePriceRuleReportRequestDto request)
        {
            _logger.LogInformation("DownloadBasePriceRuleReportAsync Method Running");

            var listResp = await GetBasePriceRulesAsync(new GetBasePriceRuleListReqDto
            {
                PageNumber = 1,
                PageSize = 50000,
                IsActive = request.IsActive,
                PlotSizeId = request.PlotSizeId,
                PlotUseTypeId = request.PlotUseTypeId,
                CreatedFrom = request.CreatedFrom,
                CreatedTo = request.CreatedTo
            });

            // The listing method sets Result on every path it takes, so the null-forgiving access
            // holds for that call.
            var content = listResp.Result!.Items;

            // The format defaults to "pdf" and is trimmed and upper-cased before rendering, so "
            // excel " becomes "EXCEL".
            var output = request.Format ?? "pdf";

            var fileBytes = _reportRenderer.RenderReport("Esm/BasePriceRuleListing.rdlc", "BasePriceRuleListing", content,
                                                         output.Trim().ToUpperInvariant(),null);

            _logger.LogInformation("DownloadBasePriceRuleReportAsync Method Executed");

            return new Response<byte[]>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = fileBytes
            };
        }

        /// <summary>
        /// A missing id returns IsSuccess false and Result false. Otherwise the request is mapped
        /// onto the loaded entity and written back.
        /// </summary>
        public async Task<Response<bool>> UpdateBasePriceRuleAsync(long id, UpdateBasePriceRuleReqDto request)
        {
            _logger.LogInformation("UpdateBasePriceRuleAsync Method Running");

            var existingBasePriceRule = await _basePriceRuleRepository.TableNoTracking
                .FirstOrDefaultAsync(b => b.Id == id);

            if (existingBasePriceRule == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // If this rule is being set to active, deactivate others for same combination
            if (request.IsActive)
            {
                // The pair is taken from the request, not from the stored rule, so the
                // deactivation targets the pair the rule will have after this update.
                var hasOtherActiveRules = await _basePriceRuleRepository.TableNoTracking
                    .AnyAsync(b => b.PlotSizeId == request.PlotSizeId 
                                && b.PlotUseTypeId == request.PlotUseTypeId 
                                && b.IsActive 
                                && b.Id != id);

                // The helper applies the same filter, so this check only avoids calling it when no
                // other active rule exists. Passing id keeps the rule being updated out of the
                // deactivation.
                if (hasOtherActiveRules)
                {
                    await DeactivateOtherActiveRulesAsync(request.PlotSizeId, request.PlotUseTypeId, id);
                }
            }

            // Mapping happens after the deactivation, so the rule's own saved state comes from the
            // request alone.
            _mapper.Map(request, existingBasePriceRule);
            await _basePriceRuleRepository.Update(existingBasePriceRule);
            _logger.LogInformation("UpdateBasePriceRuleAsync Method Executed");
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        /// <summary>
        /// A missing id returns IsSuccess false and Result false, and nothing is deleted.
        /// </summary>
        public async Task<Response<bool>> DeleteBasePriceRuleAsync(long id)
        {
            _logger.LogInformation("DeleteBasePriceRuleAsync Method Running");

            var data = await _basePriceRuleRepository.TableNoTracking
                 .FirstOrDefaultAsync(b => b.Id == id);

            if (data == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _basePriceRuleRepository.Delete(data);
            _logger.LogInformation("DeleteBasePriceRuleAsync Method Executed");
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
