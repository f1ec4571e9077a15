/*
 * Response after creating a base price rule, filled by name from the BasePriceRule entity,
 * including its Id and CreatedDate.
 */
using System;

namespace PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

public class CreateBasePriceRuleResDto
{
    public long Id { get; set; }
    public decimal BasePrice { get; set; }
    public bool IsActive { get; set; }
    public long PlotSizeId { get; set; }
    public long PlotUseTypeId { get; set; }
    public DateTime CreatedDate { get; set; }
}
