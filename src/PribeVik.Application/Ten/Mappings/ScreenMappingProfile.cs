using AutoMapper;
using PribeVik.Application.Ten.Services.Screens.Dtos;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Application.Ten.Mappings;

/// <summary>
/// Maps screen requests to the Screen entity and flattens related module and parent screen names
/// into responses.
/// </summary>
public class ScreenMappingProfile : Profile
{
    public ScreenMappingProfile()
    {
        // Create DTO to Entity
        CreateMap<CreateScreenReqDto, Screen>();

        // Update DTO to Entity
        CreateMap<UpdateScreenReqDto, Screen>();

        // Entity to Response DTO (Create)
        CreateMap<Screen, CreateScreenResDto>();

        // Entity to Response DTO (Get)
        CreateMap<Screen, GetScreenResDto>()
            .ForMember(d => d.ModuleName, opt => opt.MapFrom(s => s.Module != null ? s.Module.Name : null))
            .ForMember(d => d.ParentScreenName, opt => opt.MapFrom(s => s.ParentScreen != null ? s.ParentScreen.Name : null));

        // Entity to Response DTO (List/Tree)
        CreateMap<Screen, GetScreenListResDto>()
            .ForMember(d => d.ModuleName, opt => opt.MapFrom(s => s.Module != null ? s.Module.Name : null))
            .ForMember(d => d.ParentScreenName, opt => opt.MapFrom(s => s.ParentScreen != null ? s.ParentScreen.Name : null));
    }
}
