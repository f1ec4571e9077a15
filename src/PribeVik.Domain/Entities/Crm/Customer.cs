/*
 * Customer record with a required first name, optional other names, CNIC, email and image, an
 * optional CustomerType link, and the booking ownership rows that name this customer.
 */
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Domain.Entities.Crm;

public class Customer : BaseEntity
{
    public string FirstName { get; set; } = null!;
    public string? MiddleName { get; set; }
    public string? LastName { get; set; }
    public string? CNIC { get; set; }
    public string? Email { get; set; }
    public string? ImageUrl { get; set; }
    public long? CustomerTypeId { get; set; }
    public CustomerType? CustomerType { get; set; }
    /// <summary>
    /// Initialized to an empty list so a new customer can take ownerships without a null check.
    /// </summary>
    public ICollection<BookingOwnership> BookingOwnerships { get; set; } = new List<BookingOwnership>();
}
