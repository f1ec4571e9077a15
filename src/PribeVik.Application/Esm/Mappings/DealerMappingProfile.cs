/*
 * Registers AutoMapper maps from dealer create and update requests to the Dealer entity, and from
 * Dealer to create, detail and list responses.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.Dealers.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class DealerMappingProfile : Profile
{
    public DealerMappingProfile()
    {
        // Request → Domain
        CreateMap<CreateDealerReqDto, Dealer>()
            .ForMember(d => d.ImageUrl, opt => opt.Ignore());

        // ImageUrl is ignored, so mapping an update onto an existing Dealer leaves its stored
        // image URL unchanged.
        CreateMap<UpdateDealerReqDto, Dealer>()
            .ForMember(d => d.ImageUrl, opt => opt.Ignore());

        // Domain → Response
        CreateMap<Dealer, CreateDealerResDto>();

        // Users is not mapped, so callers must fill it after mapping.
        CreateMap<Dealer, GetDealerResDto>()
            .ForMember(d => d.Users, opt => opt.Ignore());

        CreateMap<Dealer, GetDealerListResDto>()
            .ForMember(d => d.Users, opt => opt.Ignore());
    }
}
