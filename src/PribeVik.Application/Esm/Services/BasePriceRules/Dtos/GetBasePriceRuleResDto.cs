/*
 * Detail view of a single base price rule. Unlike the list row it also carries TenantId, and the
 * profile sets its two lookup names from the related PlotSize and PlotUseType, or null when either
 * is absent.
 */
using System;

namespace PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

public class GetBasePriceRuleResDto
{
    public long Id { get; set; }
    public decimal BasePrice { get; set; }
    public bool IsActive { get; set; }
    public long PlotSizeId { get; set; }
    public string? PlotSizeName { get; set; }
    public long PlotUseTypeId { get; set; }
    public string? PlotUseTypeName { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
    public long TenantId { get; set; }
}
