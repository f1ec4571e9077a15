/*
 * Registers AutoMapper maps from ten FMS lookup and reference entities onto one shared
 * FmsLookupItemDto, so every lookup list comes back in one item shape; no member rules are given,
 * so fields copy by AutoMapper's matching-name convention.
 */
using AutoMapper;
using PribeVik.Application.Fms.Services.Lookups.Dtos;
using PribeVik.Domain.Entities.Fms;

namespace PribeVik.Application.Fms.Mappings;

public class FmsLookupMappingProfile : Profile
{
    public FmsLookupMappingProfile()
    {
        CreateMap<BankAccountType, FmsLookupItemDto>();
        CreateMap<PaymentStatus, FmsLookupItemDto>();
        CreateMap<PaymentInstrumentMethod, FmsLookupItemDto>();
        CreateMap<PaymentClearingStatus, FmsLookupItemDto>();
        CreateMap<GlAccountType, FmsLookupItemDto>();
        CreateMap<GlPeriodStatus, FmsLookupItemDto>();
        CreateMap<GlJournalSourceType, FmsLookupItemDto>();
        CreateMap<GlJournalStatus, FmsLookupItemDto>();
        CreateMap<PaymentMethod, FmsLookupItemDto>();
        CreateMap<BankAccount, FmsLookupItemDto>();
    }
}
