/*
 * Three pie-chart series for the dashboard, grouped by block, plot use type and plot file status.
 * Each series starts empty.
 */
namespace PribeVik.Application.Esm.Services.Dashboard.Dto;

public class EsmDashboardPieChartsDto
{
    public List<PieChartSliceDto> ByBlock { get; set; } = [];
    public List<PieChartSliceDto> ByPlotUseType { get; set; } = [];
    public List<PieChartSliceDto> ByPlotFileStatus { get; set; } = [];
}
