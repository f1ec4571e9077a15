/*
 * Brief customer record: first and last name start as empty strings, while the middle name, CNIC
 * and email may be null.
 */
namespace PribeVik.Application.Esm.Services.PlotFiles.Dtos;

public class CustomerSummaryDto
{
    public long Id { get; set; }
    public string FirstName { get; set; } = string.Empty;
    public string? MiddleName { get; set; }
    public string LastName { get; set; } = string.Empty;
    public string? CNIC { get; set; }
    public string? Email { get; set; }
}
