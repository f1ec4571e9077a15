namespace PribeVik.Api.Controllers;

/// <summary>Content type and file extension a report download gets for its export format.</summary>
public static class ReportFile
{
    public static (string ContentType, string Extension) For(string? format) => format?.ToUpperInvariant() switch
    {
        "PDF" => ("application/pdf", ".pdf"),
        "EXCEL" or "XLSX" => ("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", ".xlsx"),
        "WORD" or "DOCX" => ("application/vnd.openxmlformats-officedocument.wordprocessingml.document", ".docx"),
        _ => ("text/csv", ".csv")
    };
}
