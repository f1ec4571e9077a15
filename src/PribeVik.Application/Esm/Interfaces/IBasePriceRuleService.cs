/*
 * Declares the asynchronous base price rule operations: create, get by long id, paged list, update
 * and delete, plus a report download whose file content comes back as a byte array inside
 * Response.
 */
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IBasePriceRuleService
{
    Task<Response<CreateBasePriceRuleResDto>> CreateBasePriceRuleAsync(CreateBasePriceRuleReqDto request);
    Task<Response<GetBasePriceRuleResDto>> GetBasePriceRuleByIdAsync(long id);
    Task<Response<ResponseListDto<GetBasePriceRuleListResDto>>> GetBasePriceRulesAsync(GetBasePriceRuleListReqDto request);
    /// <summary>
    /// The report is returned as raw bytes, so the caller decides how to stream or save it.
    /// </summary>
    Task<Response<byte[]>> DownloadBasePriceRuleReportAsync(BasePriceRuleReportRequestDto request);
    Task<Response<bool>> UpdateBasePriceRuleAsync(long id, UpdateBasePriceRuleReqDto request);
    Task<Response<bool>> DeleteBasePriceRuleAsync(long id);
}
