/*
 * Describes one row of the paged rule list: the rule's own fields, the names of its mode, feature
 * type and plot use type (null when that related record is absent), and audit fields.
 */
namespace PribeVik.Application.Esm.Services.PremiumRules.Dtos;

public class GetPremiumRuleListResDto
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
}
