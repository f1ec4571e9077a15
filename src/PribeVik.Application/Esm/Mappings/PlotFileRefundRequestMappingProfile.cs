/*
 * An AutoMapper profile that converts refund-request input DTOs into entities and turns
 * refund-request entities into result, single and list views. The views flatten names from related
 * plot, block, size, use-type, status and booking entities into strings. A null link gives null
 * rather than an error. The two read views fill their nested detail members through the plot-file
 * and booking maps defined here.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.PlotFileRefundRequests.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class PlotFileRefundRequestMappingProfile : Profile
{
    public PlotFileRefundRequestMappingProfile()
    {
        // Maps members by matching names, with no custom rules.
        CreateMap<CreatePlotFileRefundRequestReqDto, PlotFileRefundRequest>();

        // Status is sent as its numeric byte value, not its name.
        CreateMap<PlotFileRefundRequest, CreatePlotFileRefundRequestResDto>()
            .ForMember(d => d.Status,
                o => o.MapFrom(s => (byte)s.Status));

        // BlockName needs both BlockStreet and its Block, so either being null gives null.
        CreateMap<PlotFile, PlotFileRefundRequestPlotFileDetailDto>()
            .ForMember(d => d.StatusName,
                o => o.MapFrom(s => s.Status != null ? s.Status.Name : null))
            .ForMember(d => d.StreetName,
                o => o.MapFrom(s => s.BlockStreet != null ? s.BlockStreet.Name : null))
            .ForMember(d => d.BlockName,
                o => o.MapFrom(s => s.BlockStreet != null && s.BlockStreet.Block != null
                    ? s.BlockStreet.Block.Name
                    : null))
            .ForMember(d => d.PlotSizeName,
                o => o.MapFrom(s => s.PlotSize != null ? s.PlotSize.Name : null))
            .ForMember(d => d.PlotUseTypeName,
                o => o.MapFrom(s => s.PlotUseType != null ? s.PlotUseType.Name : null));

        // Ownerships with no Customer are skipped, and null Ownerships gives an empty sequence, so
        // Customers is never null from this rule.
        CreateMap<Booking, PlotFileRefundRequestBookingDetailDto>()
            .ForMember(d => d.BookingStatusName,
                o => o.MapFrom(s => s.BookingStatus != null ? s.BookingStatus.Name : null))
            .ForMember(d => d.PaymentPlanName,
                o => o.MapFrom(s => s.PaymentPlan != null ? s.PaymentPlan.Name : null))
            .ForMember(d => d.Customers,
                o => o.MapFrom(s =>
                    s.Ownerships != null
                        ? s.Ownerships
                            .Where(o => o.Customer != null)
                            .Select(o => o.Customer!)
                        : Array.Empty<PribeVik.Domain.Entities.Crm.Customer>()));

        // If PlotFile is null, both PlotFileDetails and BookingDetails come out null.
        CreateMap<PlotFileRefundRequest, GetPlotFileRefundRequestResDto>()
            .ForMember(d => d.Status,
                o => o.MapFrom(s => (byte)s.Status))
            .ForMember(d => d.PlotFileDetails,
                o => o.MapFrom(s => s.PlotFile))
            .ForMember(d => d.BookingDetails,
                o => o.MapFrom(s => s.PlotFile != null ? s.PlotFile.Booking : null));

        // Each list item follows the same rules as the single-request view above.
        CreateMap<PlotFileRefundRequest, GetPlotFileRefundRequestListResDto>()
            .ForMember(d => d.Status,
                o => o.MapFrom(s => (byte)s.Status))
            .ForMember(d => d.PlotFileDetails,
                o => o.MapFrom(s => s.PlotFile))
            .ForMember(d => d.BookingDetails,
                o => o.MapFrom(s => s.PlotFile != null ? s.PlotFile.Booking : null));
    }
}
