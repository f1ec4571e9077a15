/*
 * Carries the fields for creating a premium rule; Value starts at 10 and IsActive at true unless
 * the caller sets them.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PremiumRules.Dtos;

public class CreatePremiumRuleReqDto
{
   
    public long? AppliesToPlotUseTypeId { get; set; }
    [Required]
    public long PremiumModeId { get; set; }
    [Required]
    public long FeatureTypeId { get; set; }
    [Required]
    public decimal Value { get; set; } = 10;
    public bool IsActive { get; set; } = true;
}
