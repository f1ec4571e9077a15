/*
 * Defines the AutoMapper conversions for plot file transfer requests: a create request DTO becomes
 * the entity, and the entity becomes create, single and list response DTOs. Each response map
 * copies Status as its byte value, and the PlotFile and Booking maps at the end convert the nested
 * objects those DTOs carry.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class PlotFileTransferRequestMappingProfile : Profile
{
    public PlotFileTransferRequestMappingProfile()
    {
        // Request DTO → Entity
        CreateMap<CreatePlotFileTransferRequestReqDto, PlotFileTransferRequest>();

        // Entity → Response DTOs
        CreateMap<PlotFileTransferRequest, CreatePlotFileTransferRequestResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status));

        CreateMap<PlotFileTransferRequest, GetPlotFileTransferRequestResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status));

        // The list DTO takes Booking from PlotFile and gets null when PlotFile is null. The
        // Booking → BookingBasicDto map declared below is what converts that nested value.
        CreateMap<PlotFileTransferRequest, GetPlotFileTransferRequestListResDto>()
            .ForMember(d => d.Status, o => o.MapFrom(s => (byte)s.Status))
            // Booking comes via PlotFile.Booking
            .ForMember(d => d.Booking, o => o.MapFrom(s => s.PlotFile != null ? s.PlotFile.Booking : null));

        // PlotFile → PlotFileBasicDto
        CreateMap<PlotFile, PlotFileBasicDto>()
            .ForMember(d => d.BlockStreetName, o => o.MapFrom(s => s.BlockStreet != null ? s.BlockStreet.Name : null));

        // Booking → BookingBasicDto
        CreateMap<Booking, BookingBasicDto>();
    }
}
