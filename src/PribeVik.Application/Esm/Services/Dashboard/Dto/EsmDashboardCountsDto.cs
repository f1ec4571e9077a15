/*
 * Headline totals for the estate dashboard (bookings, files, streets and blocks), stamped with
 * LastUpdated.
 */
namespace PribeVik.Application.Esm.Services.Dashboard.Dto;

public class EsmDashboardCountsDto
{
    public int TotalBookings { get; set; }
    public int TotalFiles { get; set; }
    public int TotalStreets { get; set; }
    public int TotalBlocks { get; set; }
    public DateTime LastUpdated { get; set; }
}
