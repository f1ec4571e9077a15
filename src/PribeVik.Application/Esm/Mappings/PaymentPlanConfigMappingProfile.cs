using AutoMapper;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

namespace PribeVik.Application.Esm.Mappings
{
    /// <summary>
    /// Payment-plan config profile relies on same-named members throughout; any DTO property
    /// without a matching entity property is left unset.
    /// </summary>
    public class PaymentPlanConfigMappingProfile : Profile
    {
        public PaymentPlanConfigMappingProfile()
        {
            // Request DTO to Entity mapping (for Create)
            CreateMap<CreatePaymentPlanConfigReqDto, PaymentPlanConfig>();

            // Request DTO to Entity mapping (for Update)
            CreateMap<UpdatePaymentPlanConfigReqDto, PaymentPlanConfig>();

            // Entity to Response DTO mapping (for Create)
            CreateMap<PaymentPlanConfig, CreatePaymentPlanConfigResDto>();

            // Entity to Response DTO mapping (for Get)
            CreateMap<PaymentPlanConfig, GetPaymentPlanConfigResDto>();

            // Entity to Response DTO mapping (for Get List)
            CreateMap<PaymentPlanConfig, GetPaymentPlanConfigListResDto>();
        }
    }
}
