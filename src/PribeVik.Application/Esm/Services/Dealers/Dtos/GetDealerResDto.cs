/*
 * Single dealer detail: the list row's fields plus TenantId, declared separately rather than
 * inherited from the list type.
 */
namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class GetDealerResDto
{
    public long Id { get; set; }
    public string? FirstName { get; set; }
    public string? MiddleName { get; set; }
    public string? LastName { get; set; }
    public decimal? CommissionRate { get; set; }
    public string? CommissionConfiguration { get; set; }
    public string? Status { get; set; }
    public string? ImageUrl { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
    public long? CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public long? ModifiedBy { get; set; }
    public long TenantId { get; set; }
    /// <summary>
    /// Initialized empty, so the collection is never null on a freshly built instance.
    /// </summary>
    public List<DealerUserItemDto> Users { get; set; } = [];
}
