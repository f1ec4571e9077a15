/*
 * Maps BlockStreet to and from its DTOs by member name and adds the parent block's name to both
 * read DTOs.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.BlockStreets.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;
public class BlockStreetMappingProfile : Profile
{
    public BlockStreetMappingProfile()
    {
        CreateMap<CreateBlockStreetReqDto, BlockStreet>();
        CreateMap<UpdateBlockStreetReqDto, BlockStreet>();
        CreateMap<BlockStreet, CreateBlockStreetResDto>();
        // BlockName stays null when the Block navigation is not loaded, and the list map below
        // uses the same rule.
        CreateMap<BlockStreet, GetBlockStreetResDto>()
            .ForMember(d => d.BlockName, opt => opt.MapFrom(s => s.Block != null ? s.Block.Name : null));
        CreateMap<BlockStreet, GetBlockStreetListResDto>()
            .ForMember(d => d.BlockName, opt => opt.MapFrom(s => s.Block != null ? s.Block.Name : null));
    }
}
