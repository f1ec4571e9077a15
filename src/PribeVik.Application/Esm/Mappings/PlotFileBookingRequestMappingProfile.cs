/*
 * Maps booking-request entities to their create, detail and list responses, casting Status to byte
 * in each.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class PlotFileBookingRequestMappingProfile : Profile
{
    public PlotFileBookingRequestMappingProfile()
    {
        // The cast sends Status as a plain number. A value above 255 would wrap instead of
        // failing.
        CreateMap<PlotFileBookingRequest, CreatePlotFileBookingRequestResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status));
        CreateMap<PlotFileBookingRequest, GetPlotFileBookingRequestResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status));
        CreateMap<PlotFileBookingRequest, GetPlotFileBookingRequestListResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status));
    }
}
