/*
 * Configures AutoMapper to turn a Voucher entity into two response shapes, a list item and a
 * single-voucher result, with the same rules for each. Both maps flatten the linked type, status
 * and booking into plain values, derive a paid flag from the status name, and build a nested
 * discount object only from an approved discount request. Members not named in ForMember are left
 * to AutoMapper's default matching by name.
 */
using AutoMapper;
using PribeVik.Application.Esm.Services.Vouchers.Dtos;
using PribeVik.Common.Enums;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Esm.Mappings;

/// <summary>
/// Each map is registered in the constructor, so the rules are fixed once the profile is added to a
/// mapper configuration.
/// </summary>
public class VoucherMappingProfile : Profile
{
    /// <summary>
    /// Each navigation is checked for null before it is read, so a voucher whose type, status,
    /// booking or request is absent maps to null fields instead of throwing.
    /// </summary>
    public VoucherMappingProfile()
    {
        // IsPaid is a case-insensitive substring test on the status name, so any name containing
        // "Paid" (but not "Unpaid") or "Cleared" counts as paid. A missing status or a null name gives false, and the
        // checks stop before Contains runs. The discount is filled only when a request is linked
        // and its Status is Approved; otherwise it is null. Its applied date comes from the
        // voucher, not from the request.
        CreateMap<Voucher, GetVoucherListResDto>()
            .ForMember(d => d.VoucherTypeName, o =>
                o.MapFrom(s => s.VoucherType != null ? s.VoucherType.Name : null))
            .ForMember(d => d.VoucherStatusName, o =>
                o.MapFrom(s => s.VoucherStatus != null ? s.VoucherStatus.Name : null))
            .ForMember(d => d.IsPaid, o =>
                o.MapFrom(s =>
                    (s.VoucherStatus != null ? s.VoucherStatus.Name : null) != null &&
                    ((s.VoucherStatus!.Name!.Contains("Paid", StringComparison.OrdinalIgnoreCase) && !s.VoucherStatus.Name.Contains("Unpaid", StringComparison.OrdinalIgnoreCase)) ||
                     (s.VoucherStatus!.Name!.Contains("Cleared", StringComparison.OrdinalIgnoreCase)))))
            .ForMember(d => d.BookingNo, o =>
                o.MapFrom(s => s.Booking != null ? s.Booking.BookingNo : null))
            .ForMember(d => d.PlotFileDiscount, o =>
                o.MapFrom(s => s.PlotFileDiscountRequest != null && s.PlotFileDiscountRequest.Status == ApprovalRequestStatus.Approved
                    ? new VoucherPlotFileDiscountDto
                    {
                        PlotFileDiscountRequestId = s.PlotFileDiscountRequest.Id,
                        DiscountAmount = s.PlotFileDiscountRequest.DiscountAmount,
                        DiscountPercent = s.PlotFileDiscountRequest.DiscountPercent,
                        DiscountReason = s.PlotFileDiscountRequest.DiscountReason,
                        DiscountAppliedDate = s.DiscountAppliedDate,
                    }
                    : null));
        // This map repeats the list map rule for rule, so a change to IsPaid or the discount in
        // one must be copied to the other or the two DTOs will disagree. Traced: "Partially Paid"
        // gives true, "Unpaid" gives false because the second Contains excludes it, and a request
        // in any status other than Approved leaves PlotFileDiscount null even when it carries
        // amounts.
        CreateMap<Voucher, GetVoucherResDto>()
            .ForMember(d => d.VoucherTypeName, o =>
                o.MapFrom(s => s.VoucherType != null ? s.VoucherType.Name : null))
            .ForMember(d => d.VoucherStatusName, o =>
                o.MapFrom(s => s.VoucherStatus != null ? s.VoucherStatus.Name : null))
            .ForMember(d => d.IsPaid, o =>
                o.MapFrom(s =>
                    (s.VoucherStatus != null ? s.VoucherStatus.Name : null) != null &&
                    ((s.VoucherStatus!.Name!.Contains("Paid", StringComparison.OrdinalIgnoreCase) && !s.VoucherStatus.Name.Contains("Unpaid", StringComparison.OrdinalIgnoreCase)) ||
                     (s.VoucherStatus!.Name!.Contains("Cleared", StringComparison.OrdinalIgnoreCase)))))
            .ForMember(d => d.BookingNo, o =>
                o.MapFrom(s => s.Booking != null ? s.Booking.BookingNo : null))
            .ForMember(d => d.PlotFileDiscount, o =>
                o.MapFrom(s => s.PlotFileDiscountRequest != null && s.PlotFileDiscountRequest.Status == ApprovalRequestStatus.Approved
                    ? new VoucherPlotFileDiscountDto
                    {
                        PlotFileDiscountRequestId = s.PlotFileDiscountRequest.Id,
                        DiscountAmount = s.PlotFileDiscountRequest.DiscountAmount,
                        DiscountPercent = s.PlotFileDiscountRequest.DiscountPercent,
                        DiscountReason = s.PlotFileDiscountRequest.DiscountReason,
                        DiscountAppliedDate = s.DiscountAppliedDate,
                    }
                    : null));
    }
}
