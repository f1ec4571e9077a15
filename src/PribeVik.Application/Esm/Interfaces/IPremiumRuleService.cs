/*
 * Declares create, read by id, paged list, report download, update and delete for premium rules.
 * Each operation returns a Response, and update and delete report only a success flag.
 */
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPremiumRuleService
{
    Task<Response<CreatePremiumRuleResDto>> CreatePremiumRuleAsync(CreatePremiumRuleReqDto request);
    Task<Response<GetPremiumRuleResDto>> GetPremiumRuleByIdAsync(long id);
    Task<Response<ResponseListDto<GetPremiumRuleListResDto>>> GetPremiumRulesAsync(GetPremiumRuleListReqDto request);
    /// <summary>
    /// The report is returned as a byte array, so callers stream or save it without knowing its
    /// layout.
    /// </summary>
    Task<Response<byte[]>> DownloadPremiumRuleReportAsync(PremiumRuleReportRequestDto request);
    Task<Response<bool>> UpdatePremiumRuleAsync(long id, UpdatePremiumRuleReqDto request);
    Task<Response<bool>> DeletePremiumRuleAsync(long id);
}
