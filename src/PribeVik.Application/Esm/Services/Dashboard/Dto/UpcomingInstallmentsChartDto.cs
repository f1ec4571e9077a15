/*
 * The upcoming installment periods for the chart, with a LastUpdated stamp.
 */
namespace PribeVik.Application.Esm.Services.Dashboard.Dto;

public class UpcomingInstallmentsChartDto
{
    public List<UpcomingInstallmentPeriodDto> Periods { get; set; } = [];
    public DateTime LastUpdated { get; set; }
}
