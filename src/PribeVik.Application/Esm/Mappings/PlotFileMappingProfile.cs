/*
 * Configures AutoMapper conversions between plot file request DTOs and the PlotFile entity, and
 * from PlotFile, with its related status, size, use type, block street, land, features and
 * booking, to three read DTOs. The read maps flatten related names with null checks, so a missing
 * navigation yields a null name rather than an exception. They build pricing through MapPricing,
 * and the detail and list maps also build the feature list through MapAttachedFeatureTypes.
 * Booking data is mapped through the Booking map, which in turn relies on the Customer map, so
 * those maps must stay registered together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Domain.Entities.Crm;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings
{
    public class PlotFileMappingProfile : Profile
    {
        public PlotFileMappingProfile()
        {
            // PlotFeatures is ignored, so the mapper leaves the entity's feature collection
            // untouched when creating from a request.
            CreateMap<CreatePlotFileReqDto, PlotFile>()
                .ForMember(d => d.PlotFeatures, opt => opt.Ignore());

            // There are no member overrides here, so properties with matching names are copied by
            // convention.
            CreateMap<UpdatePlotFileReqDto, PlotFile>();

            CreateMap<PlotFile, CreatePlotFileResDto>()
                .ForMember(d => d.AttachedFeatureTypes,
                    opt => opt.MapFrom(s => MapAttachedFeatureTypes(s.PlotFeatures)));

            // HasBooking is derived only from whether Booking is non-null. Booking itself is
            // converted by the Booking to PlotFileBookingSummaryDto map below.
            CreateMap<PlotFile, GetPlotFileResDto>()
                .ForMember(d => d.StatusName,
                    opt => opt.MapFrom(s => s.Status != null ? s.Status.Name : null))
                .ForMember(d => d.PlotSizeName,
                    opt => opt.MapFrom(s => s.PlotSize != null ? s.PlotSize.Name : null))
                .ForMember(d => d.PlotUseTypeName,
                    opt => opt.MapFrom(s => s.PlotUseType != null ? s.PlotUseType.Name : null))
                .ForMember(d => d.BlockName,
                    opt => opt.MapFrom(s => s.BlockStreet != null && s.BlockStreet.Block != null ? s.BlockStreet.Block.Name : null))
                .ForMember(d => d.BasePriceRuleId,
                    opt => opt.MapFrom(s => s.BasePriceRuleId))
                .ForMember(d => d.Pricing,
                    opt => opt.MapFrom(s => MapPricing(s)))
                .ForMember(d => d.AttachedFeatureTypes,
                    opt => opt.MapFrom(s => MapAttachedFeatureTypes(s.PlotFeatures)))
                .ForMember(d => d.HasBooking,
                    opt => opt.MapFrom(s => s.Booking != null))
                .ForMember(d => d.Booking,
                    opt => opt.MapFrom(s => s.Booking));

            // This is the same shape as the detail map, plus BlockStreetName and LandName.
            CreateMap<PlotFile, GetPlotFileListResDto>()
                .ForMember(d => d.StatusName,
                    opt => opt.MapFrom(s => s.Status != null ? s.Status.Name : null))
                .ForMember(d => d.PlotSizeName,
                    opt => opt.MapFrom(s => s.PlotSize != null ? s.PlotSize.Name : null))
                .ForMember(d => d.PlotUseTypeName,
                    opt => opt.MapFrom(s => s.PlotUseType != null ? s.PlotUseType.Name : null))
                .ForMember(d => d.BlockStreetName,
                    opt => opt.MapFrom(s => s.BlockStreet != null ? s.BlockStreet.Name : null))
                .ForMember(d => d.BlockName,
                    opt => opt.MapFrom(s => s.BlockStreet != null && s.BlockStreet.Block != null ? s.BlockStreet.Block.Name : null))
                .ForMember(d => d.LandName,
                    opt => opt.MapFrom(s => s.Land != null ? s.Land.Name : null))
                .ForMember(d => d.BasePriceRuleId,
                    opt => opt.MapFrom(s => s.BasePriceRuleId))
                .ForMember(d => d.Pricing,
                    opt => opt.MapFrom(s => MapPricing(s)))
                .ForMember(d => d.AttachedFeatureTypes,
                    opt => opt.MapFrom(s => MapAttachedFeatureTypes(s.PlotFeatures)))
                .ForMember(d => d.HasBooking,
                    opt => opt.MapFrom(s => s.Booking != null))
                .ForMember(d => d.Booking,
                    opt => opt.MapFrom(s => s.Booking));

            // Unlike the list map, this one sets neither AttachedFeatureTypes nor HasBooking.
            // PaymentDetails is ignored, so the mapper never fills it.
            CreateMap<PlotFile, PlotFileForMergeResDto>()
                .ForMember(d => d.StatusName,
                    opt => opt.MapFrom(s => s.Status != null ? s.Status.Name : null))
                .ForMember(d => d.PlotSizeName,
                    opt => opt.MapFrom(s => s.PlotSize != null ? s.PlotSize.Name : null))
                .ForMember(d => d.PlotUseTypeName,
                    opt => opt.MapFrom(s => s.PlotUseType != null ? s.PlotUseType.Name : null))
                .ForMember(d => d.BlockStreetName,
                    opt => opt.MapFrom(s => s.BlockStreet != null ? s.BlockStreet.Name : null))
                .ForMember(d => d.BlockName,
                    opt => opt.MapFrom(s => s.BlockStreet != null && s.BlockStreet.Block != null ? s.BlockStreet.Block.Name : null))
                .ForMember(d => d.LandName,
                    opt => opt.MapFrom(s => s.Land != null ? s.Land.Name : null))
                .ForMember(d => d.BasePriceRuleId,
                    opt => opt.MapFrom(s => s.BasePriceRuleId))
                .ForMember(d => d.Pricing,
                    opt => opt.MapFrom(s => MapPricing(s)))
                .ForMember(d => d.Booking,
                    opt => opt.MapFrom(s => s.Booking))
                .ForMember(d => d.PaymentDetails,
                    opt => opt.Ignore());

            // Customers are collected from the ownerships, skipping any ownership without a
            // customer. Each customer becomes a CustomerSummaryDto through the map below. When
            // Ownerships is null, the result is an empty sequence.
            CreateMap<Booking, PlotFileBookingSummaryDto>()
                .ForMember(d => d.BookingStatusName,
                    opt => opt.MapFrom(s => s.BookingStatus != null ? s.BookingStatus.Name : null))
                .ForMember(d => d.PaymentPlanName,
                    opt => opt.MapFrom(s => s.PaymentPlan != null ? s.PaymentPlan.Name : null))
                .ForMember(d => d.Customers,
                    opt => opt.MapFrom(s => s.Ownerships != null
                        ? s.Ownerships.Where(o => o.Customer != null).Select(o => o.Customer)
                        : Array.Empty<Customer>()));

            CreateMap<Customer, CustomerSummaryDto>();
        }

        /// <summary>
        /// Maps the FeatureTypes attached to the PlotFile from its PlotFeatures collection (navigation property).
        /// </summary>
        private static List<PlotFileFeatureTypeItemDto> MapAttachedFeatureTypes(ICollection<PlotFeatures> plotFeatures)
        {
            // Returns a new empty list for null or empty input, so callers never receive null.
            if (plotFeatures == null || plotFeatures.Count == 0)
                return new List<PlotFileFeatureTypeItemDto>();

            // Features whose FeatureType is null are dropped. Id comes from the foreign key, while
            // Code and Name come from the loaded FeatureType.
            return plotFeatures
                .Where(pf => pf.FeatureType != null)
                .Select(pf => new PlotFileFeatureTypeItemDto
                {
                    Id = pf.FeatureTypeId,
                    Code = pf.FeatureType!.Code,
                    Name = pf.FeatureType.Name
                })
                .ToList();
        }

        /// <summary>
        /// Computes the base price, the premium for each attached feature, and their totals. Every
        /// percentage premium is taken from the base price, not from a running total.
        /// </summary>
        private static PlotFileListPricingDto MapPricing(PlotFile s)
        {
            var basePriceRule = s.BasePriceRule;
            // Fallback chain for the base price: the plot's own rule, then the first active rule
            // on its PlotSize with the same use type, then 0. For example, with no own rule and an
            // active size rule of 200000, basePrice is 200000.
            var basePrice = basePriceRule?.BasePrice
                ?? s.PlotSize?.BasePriceRules?.FirstOrDefault(r => r.IsActive && r.PlotUseTypeId == s.PlotUseTypeId)?.BasePrice
                ?? 0m;

            var featurePrices = new List<PlotFeaturePriceItemDto>();
            if (s.PlotFeatures != null)
            {
                foreach (var pf in s.PlotFeatures)
                {
                    // Takes the first active premium rule that either has no use-type restriction
                    // or matches the plot's use type. Features with no such rule add nothing to
                    // the pricing.
                    var rule = pf.FeatureType?.PremiumRules?.FirstOrDefault(r => r.IsActive && (!r.AppliesToPlotUseTypeId.HasValue || r.AppliesToPlotUseTypeId == s.PlotUseTypeId));
                    if (rule == null) continue;

                    // A mode name containing "Percent", in any case, makes Value a percentage of
                    // the base price: 5 on 200000 gives 10000. A null mode, or any other name,
                    // makes Value a fixed amount.
                    decimal value = (rule.PremiumMode?.Name?.Contains("Percent", StringComparison.OrdinalIgnoreCase) == true)
                        ? basePrice * rule.Value / 100
                        : rule.Value;

                    featurePrices.Add(new PlotFeaturePriceItemDto
                    {
                        FeatureTypeId = pf.FeatureTypeId,
                        FeatureTypeName = pf.FeatureType?.Name,
                        PremiumValue = value
                    });
                }
            }

            // An empty list sums to 0, so TotalPrice then equals BasePrice.
            var totalPremiumAmount = featurePrices.Sum(x => x.PremiumValue);

            // TotalPrice is the base price plus all premiums. For example, 200000 + 10000 + 2500 =
            // 212500.
            return new PlotFileListPricingDto
            {
                BasePrice = basePrice,
                FeaturePrices = featurePrices,
                TotalPremiumAmount = totalPremiumAmount,
                TotalPrice = basePrice + totalPremiumAmount
            };
        }
    }
}
