using AutoMapper;
using PribeVik.Application.Ten.Services.Modules.Dtos;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Application.Ten.Mappings;

/// <summary>
/// Maps module create and update requests onto the Module entity, and the entity back to its
/// create, get and list response shapes.
/// </summary>
public class ModuleMappingProfile : Profile
{
    public ModuleMappingProfile()
    {
        // Create DTO to Entity
        CreateMap<CreateModuleReqDto, Module>();

        // Update DTO to Entity
        CreateMap<UpdateModuleReqDto, Module>();

        // Entity to Response DTO
        CreateMap<Module, CreateModuleResDto>();

        // Entity to Response DTO
        CreateMap<Module, GetModuleResDto>();

        // Entity to Response DTO
        CreateMap<Module, GetModuleListResDto>();
    }
}
