/*
 * Configures AutoMapper for land records. Request DTOs map onto the Land entity, and Land maps
 * back to the create, detail and list responses.
 */
using AutoMapper;
using Newtonsoft.Json;
using PribeVik.Application.Esm.Services.Dtos;
using PribeVik.Application.Esm.Services.Dtos.VerificationData;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

/// <summary>
/// Land maps by member name; the stored registry JSON is read back into VerificationData.
/// </summary>
public class LandMappingProfile : Profile
{
    public LandMappingProfile()
    {
        CreateMap<CreateLandReqDto, Land>();
        // Because update maps onto an existing entity, every same-named member is overwritten,
        // nulls included.
        CreateMap<UpdateLandReqDto, Land>();
        CreateMap<Land, CreateLandResDto>();
        CreateMap<Land, GetLandResponseDto>()
            .ForMember(d => d.VerificationData, o => o.MapFrom(s => ReadVerificationData(s.VerificationDataJson)));
        CreateMap<Land, GetLandListResponseDto>()
            .ForMember(d => d.VerificationData, o => o.MapFrom(s => ReadVerificationData(s.VerificationDataJson)));
    }

    /// <summary>
    /// Null, empty or whitespace JSON gives null instead of a parse error, while malformed JSON
    /// makes JsonConvert throw and fails the whole mapping.
    /// </summary>
    private static OnlineVerificationDataDto? ReadVerificationData(string? json)
        => string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<OnlineVerificationDataDto>(json);
}
