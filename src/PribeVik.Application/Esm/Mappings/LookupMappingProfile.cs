/*
 * Registers one-way AutoMapper maps from five lookup entities to their lookup response DTOs, each
 * matched by member name with no custom member rules.
 */
using AutoMapper;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Common.Extensions;

namespace PribeVik.Application.Esm.Mappings
{
    public class LookupMappingProfile : Profile
    {
        public LookupMappingProfile()
        {
            // Only entity-to-DTO maps exist here, so mapping a lookup DTO back to an entity would
            // need its own map.
            CreateMap<FeatureType, FeatureTypeLookupResDto>();
            CreateMap<VoucherType, VoucherTypeLookupResDto>();
            CreateMap<VoucherStatus, VoucherStatusLookupResDto>();
            CreateMap<PlotFileStatus, PlotFileStatusLookupResDto>();
            CreateMap<PlotUseType, PlotUseTypeLookupResDto>();
        }

    }
}
