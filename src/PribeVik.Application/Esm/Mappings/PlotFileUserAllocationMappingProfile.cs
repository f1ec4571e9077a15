/*
 * Configures AutoMapper to build a PlotFileUserAllocation from a create request DTO and to flatten
 * that entity into a response DTO holding the plot file's application form number, the user's name
 * and email, and the booking number.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class PlotFileUserAllocationMappingProfile : Profile
{
    /// <summary>
    /// Each flattened field checks its navigation for null first, so a missing PlotFile, User or
    /// Booking leaves only that field null.
    /// </summary>
    public PlotFileUserAllocationMappingProfile()
    {
        // Request DTO -> Entity
        CreateMap<CreatePlotFileUserAllocationReqDto, PlotFileUserAllocation>();

        // Entity -> Response DTO
        CreateMap<PlotFileUserAllocation, PlotFileUserAllocationResDto>()
            .ForMember(d => d.PlotFileApplicationFormNo,
                opt => opt.MapFrom(s => s.PlotFile != null ? s.PlotFile.ApplicationFormNo : null))
            .ForMember(d => d.UserName,
                opt => opt.MapFrom(s => s.User != null ? s.User.UserName : null))
            .ForMember(d => d.UserEmail,
                opt => opt.MapFrom(s => s.User != null ? s.User.Email : null))
            .ForMember(d => d.BookingNo,
                opt => opt.MapFrom(s => s.Booking != null ? s.Booking.BookingNo : null));
    }
}
