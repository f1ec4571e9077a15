/*
 * Maps the discount-request create DTO onto the entity by member name, and the entity back to the
 * create and detail responses with Status cast to byte.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class PlotFileDiscountRequestMappingProfile : Profile
{
    public PlotFileDiscountRequestMappingProfile()
    {
        // Entity members with no same-named request member keep their defaults.
        CreateMap<CreatePlotFileDiscountRequestReqDto, PlotFileDiscountRequest>();
        CreateMap<PlotFileDiscountRequest, CreatePlotFileDiscountRequestResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status));
        CreateMap<PlotFileDiscountRequest, GetPlotFileDiscountRequestResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status));
    }
}
