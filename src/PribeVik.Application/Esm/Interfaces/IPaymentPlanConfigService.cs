/*
 * Declares asynchronous payment plan configuration operations: create, get by long id, list via a
 * request DTO returned as ResponseListDto, update and delete, with update and delete answering
 * through Response<bool>.
 */
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPaymentPlanConfigService
{
    Task<Response<CreatePaymentPlanConfigResDto>> CreatePaymentPlanConfigAsync(CreatePaymentPlanConfigReqDto request);
    Task<Response<GetPaymentPlanConfigResDto>> GetPaymentPlanConfigByIdAsync(long id);
    Task<Response<ResponseListDto<GetPaymentPlanConfigListResDto>>> GetPaymentPlanConfigsAsync(GetPaymentPlanConfigListReqDto request);
    Task<Response<bool>> UpdatePaymentPlanConfigAsync(long id, UpdatePaymentPlanConfigReqDto request);
    Task<Response<bool>> DeletePaymentPlanConfigAsync(long id);
}
