/*
 * An AutoMapper profile that maps the merge-request create DTO onto the PlotFileMergeRequest
 * entity and maps that entity back to its create, get and list response DTOs. Every response map
 * casts Status to a byte. The get and list maps also take the source and destination plot files
 * and their bookings. For Customer, they pick the destination booking's ownership with the lowest
 * Id. If that plot file, booking or ownership collection is null, or the collection is empty,
 * Customer becomes null.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.PlotFileMergeRequests.Dtos;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

namespace PribeVik.Application.Esm.Mappings;

public class PlotFileMergeRequestMappingProfile : Profile
{
    /// <summary>
    /// All maps are registered here. The get and list mappings repeat the same member rules, so
    /// change both together or the two responses will drift apart.
    /// </summary>
    public PlotFileMergeRequestMappingProfile()
    {
        // === Create ===
        CreateMap<CreatePlotFileMergeRequestReqDto, PlotFileMergeRequest>();
        // Status is sent as its numeric value, so an enum member whose underlying value is 2
        // reaches the client as 2 rather than as its name.
        CreateMap<PlotFileMergeRequest, CreatePlotFileMergeRequestResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status));

        // === Get ===
        CreateMap<PlotFileMergeRequest, GetPlotFileMergeRequestResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status))
            .ForMember(d => d.FromPlotFile, o => o.MapFrom(s => s.MergeFromPlotFile))
            .ForMember(d => d.ToPlotFile, o => o.MapFrom(s => s.MergeToPlotFile))
            .ForMember(d => d.FromBooking, o => o.MapFrom(s => s.MergeFromPlotFile != null ? s.MergeFromPlotFile.Booking : null))
            .ForMember(d => d.ToBooking, o => o.MapFrom(s => s.MergeToPlotFile != null ? s.MergeToPlotFile.Booking : null))
            .ForMember(d => d.Customer, o => o.MapFrom(s => s.MergeToPlotFile != null && s.MergeToPlotFile.Booking != null && s.MergeToPlotFile.Booking.Ownerships != null
                ? s.MergeToPlotFile.Booking.Ownerships.OrderBy(o => o.Id).Select(o => o.Customer).FirstOrDefault()
                : null));

        // === List ===
        CreateMap<PlotFileMergeRequest, GetPlotFileMergeRequestListResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status))
            .ForMember(d => d.FromPlotFile, o => o.MapFrom(s => s.MergeFromPlotFile))
            .ForMember(d => d.ToPlotFile, o => o.MapFrom(s => s.MergeToPlotFile))
            .ForMember(d => d.FromBooking, o => o.MapFrom(s => s.MergeFromPlotFile != null ? s.MergeFromPlotFile.Booking : null))
            .ForMember(d => d.ToBooking, o => o.MapFrom(s => s.MergeToPlotFile != null ? s.MergeToPlotFile.Booking : null))
            .ForMember(d => d.Customer, o => o.MapFrom(s => s.MergeToPlotFile != null && s.MergeToPlotFile.Booking != null && s.MergeToPlotFile.Booking.Ownerships != null
                ? s.MergeToPlotFile.Booking.Ownerships.OrderBy(o => o.Id).Select(o => o.Customer).FirstOrDefault()
                : null));
    }
}
