using Microsoft.AspNetCore.Mvc;
using PribeVik.Common.Models.Responses;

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

    /// <summary>The rendered report as a file named for its format, or the failed response as JSON.</summary>
    public static IActionResult Report(this ControllerBase controller, Response<byte[]> response, string? format, string name)
    {
        if (!response.IsSuccess || response.Result == null) return controller.Ok(response);
        var (contentType, extension) = For(format);
        return controller.File(response.Result, contentType, name + extension);
    }
}
