/*
 * Maps tenant configuration entities to their response DTO and applies update DTOs onto existing
 * entities as partial patches.
 */
using AutoMapper;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Application.Ten.Mappings;

/// <summary>
/// AutoMapper profile for TenantConfiguration mappings
/// </summary>
public class TenantConfigurationMappingProfile : Profile
{
    public TenantConfigurationMappingProfile()
    {
        CreateMap<TenantConfiguration, GetTenantConfigurationResponseDto>();

        // Only non-null source members are copied, so a null field in the request leaves the
        // entity's current value unchanged.
        CreateMap<UpdateTenantConfigurationRequestDto, TenantConfiguration>()
            .ForAllMembers(opts => opts.Condition((src, dest, srcMember) => srcMember != null));
    }
}
