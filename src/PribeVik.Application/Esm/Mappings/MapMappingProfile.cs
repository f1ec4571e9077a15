using AutoMapper;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Application.Esm.Services.Maps.Dtos;

namespace PribeVik.Application.Esm.Mappings
{
    /// <summary>
    /// Map profile covers both directions: create and update requests into the entity, and the
    /// entity back out to three response shapes.
    /// </summary>
    public class MapMappingProfile : Profile
    {
        public MapMappingProfile()
        {
            // Request DTO to Entity mapping (for Create)
            CreateMap<CreateMapReqDto, Map>();

            // Request DTO to Entity mapping (for Update)
            CreateMap<UpdateMapReqDto, Map>();

            // Entity to Response DTO mapping
            CreateMap<Map, CreateMapResDto>();

            // Entity to Response DTO mapping (for Get)
            CreateMap<Map, GetMapResDto>();

            // Entity to Response DTO mapping (for Get List)
            CreateMap<Map, GetMapListResDto>();
        }
    }
}
