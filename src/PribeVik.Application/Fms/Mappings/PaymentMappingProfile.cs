/*
 * Defines AutoMapper maps for the FMS payment, bank account, GL account, GL period and GL journal
 * flows: request DTOs map onto entities for create and update, and entities map back onto response
 * DTOs. Most pairs rely on matching member names. The explicit rules build a customer's full name,
 * flatten related lookup names with null checks, and keep journal lines out of the map in both
 * directions.
 */
using AutoMapper;
using PribeVik.Application.Fms.Services.BankAccounts.Dtos;
using PribeVik.Application.Fms.Services.GlAccounts.Dtos;
using PribeVik.Application.Fms.Services.GlJournals.Dtos;
using PribeVik.Application.Fms.Services.GlPeriods.Dtos;
using PribeVik.Application.Fms.Services.Payments.Dtos;
using PribeVik.Domain.Entities.Fms;
using PribeVik.Domain.Entities.Crm;

namespace PribeVik.Application.Fms.Mappings;

public class PaymentMappingProfile : Profile
{
    public PaymentMappingProfile()
    {
        // Joins the first, middle and last names with single spaces after dropping null or blank
        // parts, then trims; for example "X", " " and "Y" give "X Y" rather than "X   Y".
        CreateMap<Customer, CustomerBasicDto>()
            .ForMember(d => d.FullName, opt => opt.MapFrom(s => string.Join(" ", new[] { s.FirstName, s.MiddleName, s.LastName }.Where(x => !string.IsNullOrWhiteSpace(x))).Trim()));

        CreateMap<CreatePaymentReqDto, Payment>();
        CreateMap<UpdatePaymentReqDto, Payment>();
        CreateMap<Payment, CreatePaymentResDto>();
        // Each related lookup name is null-guarded, so a payment loaded without that navigation
        // yields a null name instead of throwing.
        CreateMap<Payment, GetPaymentResDto>()
            .ForMember(d => d.PaymentMethodName, opt => opt.MapFrom(s => s.PaymentMethod != null ? s.PaymentMethod.Name : null))
            .ForMember(d => d.PaymentStatusName, opt => opt.MapFrom(s => s.PaymentStatus != null ? s.PaymentStatus.Name : null))
            .ForMember(d => d.PaymentInstrumentMethodName, opt => opt.MapFrom(s => s.PaymentInstrumentMethod != null ? s.PaymentInstrumentMethod.Name : null))
            .ForMember(d => d.PaymentClearingStatusName, opt => opt.MapFrom(s => s.PaymentClearingStatus != null ? s.PaymentClearingStatus.Name : null))
            .ForMember(d => d.Party, opt => opt.MapFrom(s => s.Party));
        // The list shape flattens only the method and status names.
        CreateMap<Payment, GetPaymentListResDto>()
            .ForMember(d => d.PaymentMethodName, opt => opt.MapFrom(s => s.PaymentMethod != null ? s.PaymentMethod.Name : null))
            .ForMember(d => d.PaymentStatusName, opt => opt.MapFrom(s => s.PaymentStatus != null ? s.PaymentStatus.Name : null))
            .ForMember(d => d.Party, opt => opt.MapFrom(s => s.Party));

        CreateMap<CreateBankAccountReqDto, BankAccount>();
        CreateMap<UpdateBankAccountReqDto, BankAccount>();
        CreateMap<BankAccount, CreateBankAccountResDto>();
        CreateMap<BankAccount, GetBankAccountResDto>();

        CreateMap<CreateGlAccountReqDto, GlAccount>();
        CreateMap<UpdateGlAccountReqDto, GlAccount>();
        CreateMap<GlAccount, CreateGlAccountResDto>();
        CreateMap<GlAccount, GetGlAccountResDto>();

        CreateMap<CreateGlPeriodReqDto, GlPeriod>();
        CreateMap<UpdateGlPeriodReqDto, GlPeriod>();
        CreateMap<GlPeriod, CreateGlPeriodResDto>();
        CreateMap<GlPeriod, GetGlPeriodResDto>();

        // Lines is ignored, so mapping a request never fills or replaces the journal's Lines; any
        // line handling has to happen outside this map.
        CreateMap<CreateGlJournalReqDto, GlJournal>()
            .ForMember(d => d.Lines, o => o.Ignore());
        CreateMap<UpdateGlJournalReqDto, GlJournal>()
            .ForMember(d => d.Lines, o => o.Ignore());
        CreateMap<GlJournal, CreateGlJournalResDto>();
        // Lines is ignored on read too, so the response's Lines is left for other code to fill.
        CreateMap<GlJournal, GetGlJournalResDto>().ForMember(d => d.Lines, o => o.Ignore());
    }
}
