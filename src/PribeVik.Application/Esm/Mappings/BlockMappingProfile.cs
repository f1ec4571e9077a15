/*
 * Registers AutoMapper maps between Block and its request and response DTOs; every map relies only
 * on matching member names, with no custom member rules.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.Blocks.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class BlockMappingProfile : Profile
{
    public BlockMappingProfile()
    {
        CreateMap<CreateBlockReqDto, Block>();
        CreateMap<UpdateBlockReqDto, Block>();
        CreateMap<Block, CreateBlockResDto>();
        CreateMap<Block, GetBlockResDto>();
        CreateMap<Block, GetBlockListResDto>();
    }
}
