/*
 * Registers AutoMapper maps for base price rules. Create and update requests copy onto the
 * BasePriceRule entity by matching member names, and the entity maps back to the create response
 * and to the single and list read DTOs.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.BasePriceRules.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;
public class BasePriceRuleMappingProfile : Profile
{
    public BasePriceRuleMappingProfile()
    {
        CreateMap<CreateBasePriceRuleReqDto, BasePriceRule>();
        CreateMap<UpdateBasePriceRuleReqDto, BasePriceRule>();
        CreateMap<BasePriceRule, CreateBasePriceRuleResDto>();
        // Lookup names are null-guarded, so a rule whose PlotSize or PlotUseType navigation is not
        // loaded gets a null name instead of throwing.
        CreateMap<BasePriceRule, GetBasePriceRuleResDto>()
            .ForMember(d => d.PlotSizeName, opt => opt.MapFrom(s => s.PlotSize != null ? s.PlotSize.Name : null))
            .ForMember(d => d.PlotUseTypeName, opt => opt.MapFrom(s => s.PlotUseType != null ? s.PlotUseType.Name : null));
        CreateMap<BasePriceRule, GetBasePriceRuleListResDto>()
            .ForMember(d => d.PlotSizeName, opt => opt.MapFrom(s => s.PlotSize != null ? s.PlotSize.Name : null))
            .ForMember(d => d.PlotUseTypeName, opt => opt.MapFrom(s => s.PlotUseType != null ? s.PlotUseType.Name : null));
    }
}
