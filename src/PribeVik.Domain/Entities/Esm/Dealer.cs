/*
 * A dealer with optional names, commission rate, free-text commission configuration and status, an
 * image, and the users linked to it through DealerUser rows.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class Dealer : BaseEntity
{
    public string? FirstName { get; set; }
    public string? MiddleName { get; set; }
    public string? LastName { get; set; }
    public decimal? CommissionRate { get; set; }
    public string? CommissionConfiguration { get; set; }
    public string? Status { get; set; }
    public string? ImageUrl { get; set; }
    public ICollection<DealerUser> Users { get; set; } = new List<DealerUser>();
}
