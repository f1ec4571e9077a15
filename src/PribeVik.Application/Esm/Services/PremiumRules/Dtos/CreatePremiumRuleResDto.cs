/*
 * Returns the stored fields of a newly created premium rule, including its assigned Id and
 * CreatedDate.
 */
namespace PribeVik.Application.Esm.Services.PremiumRules.Dtos;

public class CreatePremiumRuleResDto
{
    public long Id { get; set; }
    public decimal Value { get; set; }
    public long? AppliesToPlotUseTypeId { get; set; }
    public bool IsActive { get; set; }
    public long PremiumModeId { get; set; }
    public long FeatureTypeId { get; set; }
    public DateTime CreatedDate { get; set; }
}
