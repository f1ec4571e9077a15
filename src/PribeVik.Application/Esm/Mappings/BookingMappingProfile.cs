/*
 * Maps bookings between request DTOs, the Booking entity and read DTOs. Requests copy scalar
 * members by name, and the read maps flatten related status, dealer, sale person, plot file and
 * payment plan data into display fields.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

public class BookingMappingProfile : Profile
{
    public BookingMappingProfile()
    {
        // Because these maps leave the entity's Ownerships unchanged, the caller has to build or
        // sync that collection itself.
        CreateMap<CreateBookingReqDto, Booking>()
            .ForMember(d => d.Ownerships, opt => opt.Ignore()); // Exclude ownerships from base mapping

        CreateMap<UpdateBookingReqDto, Booking>()
            .ForMember(d => d.Ownerships, opt => opt.Ignore()); // Exclude ownerships from base mapping

        CreateMap<Booking, CreateBookingResDto>();

        CreateMap<Booking, GetBookingResDto>()
            .ForMember(d => d.BookingStatusName, opt => opt.MapFrom(s => s.BookingStatus != null ? s.BookingStatus.Name : null))
            .ForMember(d => d.DealerName, opt => opt.MapFrom(s => s.Dealer != null ? $"{s.Dealer.FirstName} {s.Dealer.LastName}" : null))
            .ForMember(d => d.SalePersonName, opt => opt.MapFrom(s => s.SalePerson != null ? s.SalePerson.UserName : null))
            .ForMember(d => d.PlotFileApplicationFormNo, opt => opt.MapFrom(s => s.PlotFile != null ? s.PlotFile.ApplicationFormNo : null))
            .ForMember(d => d.PaymentPlanName, opt => opt.MapFrom(s => s.PaymentPlan != null ? s.PaymentPlan.Name : null));

        // The list map sets only the status, dealer and application form number names, fewer than
        // the single-booking map above.
        CreateMap<Booking, GetBookingListResDto>()
            .ForMember(d => d.BookingStatusName, opt => opt.MapFrom(s => s.BookingStatus != null ? s.BookingStatus.Name : null))
            .ForMember(d => d.DealerName, opt => opt.MapFrom(s => s.Dealer != null ? $"{s.Dealer.FirstName} {s.Dealer.LastName}" : null))
            .ForMember(d => d.PlotFileApplicationFormNo, opt => opt.MapFrom(s => s.PlotFile != null ? s.PlotFile.ApplicationFormNo : null));
    }
}
