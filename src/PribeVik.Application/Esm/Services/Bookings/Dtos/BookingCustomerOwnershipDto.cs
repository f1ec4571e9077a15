/*
 * Carries one customer's link to a booking: identity and contact fields, a decimal ownership
 * share, a role given as both id and name, and an active flag.
 */
using System.Runtime;

namespace PribeVik.Application.Esm.Services.Bookings.Dtos
{
    public class BookingCustomerOwnershipDto
    {
        public long CustomerId { get; set; }
        public string? CustomerName { get; set; }
        public string? CNIC { get; set; }
        public string? Email { get; set; }
        public decimal SharePct { get; set; }
        public long OwnershipRoleId { get; set; }
        public string? OwnershipRoleName { get; set; }
        public bool IsActive { get; set; }
    }
}
