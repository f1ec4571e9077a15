/*
 * Holds the fields written onto an existing rule; IsActive has no initializer, so it is false
 * unless the caller sends it, while Value starts at 10.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.PremiumRules.Dtos;

public class UpdatePremiumRuleReqDto
{  
    
    public long? AppliesToPlotUseTypeId { get; set; }    
    public bool IsActive { get; set; }
    [Required]
    public long PremiumModeId { get; set; }
    [Required]
    public long FeatureTypeId { get; set; }
    [Required]
    public decimal Value { get; set; } = 10;
}
