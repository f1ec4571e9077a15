/*
 * One dealer row for the listing report, with name parts and the active flag only.
 */
namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class DealerListingReportItemDto
{
    public string? FirstName { get; set; }
    public string? MiddleName { get; set; }
    public string? LastName { get; set; }
    public bool IsActive { get; set; }
}
