// STAND-IN: no package served here renders .rdlc reports. This renderer ignores the report file and
// writes the rows it is given as a plain table: the property names, then one line per item
// (comma-separated for CSV/Excel, tab-separated text otherwise), UTF-8.
using System.Collections;
using System.Text;
using PribeVik.Application.Common.Interfaces;

namespace PribeVik.Stubs;

public class ReportRenderer : IReportRenderer
{
    public byte[] RenderReport(string reportFileName, string dataSourceName, IEnumerable data, string format, string? dataTableName = null)
    {
        var items = data.Cast<object>().ToList();
        var separator = format?.ToUpperInvariant() is "CSV" or "EXCEL" or "XLSX" ? "," : "\t";
        var properties = items.FirstOrDefault()?.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToList() ?? [];
        string Cell(object? value)
        {
            var text = Convert.ToString(value) ?? string.Empty;
            return separator == "," && text.IndexOfAny([',', '"', '\n']) >= 0 ? $"\"{text.Replace("\"", "\"\"")}\"" : text;
        }

        var output = new StringBuilder();
        output.AppendLine(string.Join(separator, properties.Select(p => p.Name)));
        foreach (var item in items)
            output.AppendLine(string.Join(separator, properties.Select(p => Cell(p.GetValue(item)))));
        return Encoding.UTF8.GetBytes(output.ToString());
    }
}
