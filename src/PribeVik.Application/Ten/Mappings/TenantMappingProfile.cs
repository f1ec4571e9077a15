using AutoMapper;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Application.Ten.Mappings;

/// <summary>
/// AutoMapper profile for mapping between Tenant entity and DTOs
/// </summary>
public class TenantMappingProfile : Profile
{
    /// <summary>
    /// Maps a tenant create request to the Tenant entity and the saved entity back to its response.
    /// </summary>
    public TenantMappingProfile()
    {
        // Request DTO → Entity
        CreateMap<CreateTenantReqDto, Tenant>();

        // Entity → Response DTO
        CreateMap<Tenant, CreateTenantResDto>();
    }
}
