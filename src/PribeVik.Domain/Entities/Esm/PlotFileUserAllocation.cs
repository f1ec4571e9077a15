/*
 * Assigns one plot file to one User, optionally tied to the booking made for that file.
 */
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotFileUserAllocation : BaseEntity
{
    public long PlotFileId { get; set; }
    public PlotFile? PlotFile { get; set; }
    public long UserId { get; set; }
    public User? User { get; set; }
    public long? BookingId { get; set; }
    public Booking? Booking { get; set; }
}
