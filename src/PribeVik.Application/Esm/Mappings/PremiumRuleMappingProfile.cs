/*
 * Sets up AutoMapper conversions for premium rules: create and update request DTOs map straight
 * onto the PremiumRule entity, while the entity maps to create, single and list response DTOs.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.PremiumRules.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class PremiumRuleMappingProfile : Profile
{
    public PremiumRuleMappingProfile()
    {
        CreateMap<CreatePremiumRuleReqDto, PremiumRule>();
        CreateMap<UpdatePremiumRuleReqDto, PremiumRule>();
        CreateMap<PremiumRule, CreatePremiumRuleResDto>();
        // Flattens the names of the related premium mode, feature type and applicable plot use
        // type, each null when its related object is null; other members map by matching names.
        CreateMap<PremiumRule, GetPremiumRuleResDto>()
            .ForMember(d => d.PremiumModeName, opt => opt.MapFrom(s => s.PremiumMode != null ? s.PremiumMode.Name : null))
            .ForMember(d => d.FeatureTypeName, opt => opt.MapFrom(s => s.FeatureType != null ? s.FeatureType.Name : null))
            .ForMember(d => d.AppliesToPlotUseTypeName, opt => opt.MapFrom(s => s.AppliesToPlotUseType != null ? s.AppliesToPlotUseType.Name : null));
        // The list DTO repeats the same three name rules, so keep both maps in step when changing
        // either.
        CreateMap<PremiumRule, GetPremiumRuleListResDto>()
            .ForMember(d => d.PremiumModeName, opt => opt.MapFrom(s => s.PremiumMode != null ? s.PremiumMode.Name : null))
            .ForMember(d => d.FeatureTypeName, opt => opt.MapFrom(s => s.FeatureType != null ? s.FeatureType.Name : null))
            .ForMember(d => d.AppliesToPlotUseTypeName, opt => opt.MapFrom(s => s.AppliesToPlotUseType != null ? s.AppliesToPlotUseType.Name : null));
    }
}
