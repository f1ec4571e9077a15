using System.Collections;

namespace PribeVik.Application.Common.Interfaces
{
    /// <summary>
    /// The dataSourceName must match the dataset name declared in the .rdlc file, or rendering
    /// fails. The whole output is held in memory.
    /// </summary>
    public interface IReportRenderer
    {
        /// <summary>
        /// Renders a .RDLC report and returns it as a byte[].
        /// </summary>
        /// <param name="reportFileName">.RDLC file name, e.g., "Application/Reports/DocketSummary.rdlc"</param>
        /// <param name="dataSourceName">Data source ID, e.g., "DocketSummaryDto"</param>
        /// <param name="data">Collection of objects, e.g., from GetAll()</param>
        /// <param name="format">Export format, e.g., "PDF" or "Excel"</param>
        /// <param name="dataTableName">Optional name of the ReportDataSet table (default: "Data")</param>
        /// <returns>The rendered report as byte[]</returns>
        byte[] RenderReport(
            string reportFileName,
            string dataSourceName,
            IEnumerable data,
            string format,
            string? dataTableName = null
        );
    }
}
