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
            CreateMap<CreateMapReqDto, Domain.Entities.Esm.Map>();

            // Request DTO to Entity mapping (for Update)
            CreateMap<UpdateMapReqDto, Domain.Entities.Esm.Map>();

            // Entity to Response DTO mapping
            CreateMap<Domain.Entities.Esm.Map, CreateMapResDto>();

            // Entity to Response DTO mapping (for Get)
            CreateMap<Domain.Entities.Esm.Map, GetMapResDto>();

            // Entity to Response DTO mapping (for Get List)
            CreateMap<Domain.Entities.Esm.Map, GetMapListResDto>();
        }
    }
}
