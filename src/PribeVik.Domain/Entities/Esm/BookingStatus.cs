/*
 * Lookup entity naming a booking status, required by every Booking.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class BookingStatus : BaseEntity
{
    public string? Name { get; set; }
}
