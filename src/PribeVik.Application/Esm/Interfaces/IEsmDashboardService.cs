/*
 * Declares three parameterless asynchronous reads for the dashboard: counts, pie chart data and
 * upcoming installment chart data, each wrapped in Response.
 */
using PribeVik.Application.Esm.Services.Dashboard.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IEsmDashboardService
{
    Task<Response<EsmDashboardCountsDto>> GetDashboardCountsAsync();
    Task<Response<EsmDashboardPieChartsDto>> GetDashboardPieChartsAsync();
    Task<Response<UpcomingInstallmentsChartDto>> GetUpcomingInstallmentsChartAsync();
}
