/*
 * One row of a base price rule listing. The mapping profile fills PlotSizeName and PlotUseTypeName
 * from the related entities, null when they are not loaded, and the audit fields copy by name.
 */
namespace PribeVik.Application.Esm.Services.BasePriceRules.Dtos;

public class GetBasePriceRuleListResDto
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
}
