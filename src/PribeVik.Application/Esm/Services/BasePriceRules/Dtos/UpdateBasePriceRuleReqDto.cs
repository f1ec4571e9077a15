/*
 * Input for updating a base price rule, mapped onto the entity by name; unlike create, IsActive
 * has no default, so leaving it out gives false.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

public class UpdateBasePriceRuleReqDto
{
    [Required]
    public decimal BasePrice { get; set; }

    public bool IsActive { get; set; }

    [Required]
    public long PlotSizeId { get; set; }
    [Required]
    public long PlotUseTypeId { get; set; }
}
