using AutoMapper;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Application.Esm.Services.MapVersions.Dtos;

namespace PribeVik.Application.Esm.Mappings
{
    /// <summary>
    /// MapVersion profile; the two read shapes also carry the parent map's name taken from the Map
    /// navigation.
    /// </summary>
    public class MapVersionMappingProfile : Profile
    {
        public MapVersionMappingProfile()
        {
            // Request DTO to Entity mapping (for Create)
            CreateMap<CreateMapVersionReqDto, MapVersion>();

            // Request DTO to Entity mapping (for Update)
            CreateMap<UpdateMapVersionReqDto, MapVersion>();

            // Entity to Response DTO mapping (for Create)
            CreateMap<MapVersion, CreateMapVersionResDto>();

            // Entity to Response DTO mapping (for Get - includes MapName from navigation property)
            CreateMap<MapVersion, GetMapVersionResDto>()
                .ForMember(d => d.MapName, opt => opt.MapFrom(s =>
                    s.Map != null ? s.Map.Name : null));

            // Entity to Response DTO mapping (for Get List - includes MapName from navigation property)
            CreateMap<MapVersion, GetMapVersionListResDto>()
                .ForMember(d => d.MapName, opt => opt.MapFrom(s =>
                    s.Map != null ? s.Map.Name : null));
        }
    }
}
