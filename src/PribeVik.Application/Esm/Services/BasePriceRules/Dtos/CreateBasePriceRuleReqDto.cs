/*
 * Input for creating a base price rule, mapped onto BasePriceRule by name; IsActive starts true,
 * so leaving it out creates an active rule.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

public class CreateBasePriceRuleReqDto
{
    [Required]
    public decimal BasePrice { get; set; }
    public bool IsActive { get; set; } = true;
    [Required]
    public long PlotSizeId { get; set; }
    [Required]
    public long PlotUseTypeId { get; set; }
}
