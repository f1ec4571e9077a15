/*
 * Holds the full detail of one premium rule returned by id lookup, with the names of its related
 * mode, feature type and plot use type taken from loaded navigations, plus audit fields and
 * TenantId.
 */
namespace PribeVik.Application.Esm.Services.PremiumRules.Dtos;

public class GetPremiumRuleResDto
{
    public long Id { get; set; }
    public decimal Value { get; set; }
    public long? AppliesToPlotUseTypeId { get; set; }
    public string? AppliesToPlotUseTypeName { get; set; }
    public bool IsActive { get; set; }
    public long PremiumModeId { get; set; }
    public string? PremiumModeName { get; set; }
    public long FeatureTypeId { get; set; }
    public string? FeatureTypeName { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
    public long TenantId { get; set; }
}
