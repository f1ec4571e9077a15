/*
 * Returns the created dealer. Here ImageUrl is a string, unlike the file in the request, and no
 * user details are included.
 */
namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class CreateDealerResDto
{
    public long Id { get; set; }
    public string? FirstName { get; set; }
    public string? MiddleName { get; set; }
    public string? LastName { get; set; }
    public decimal? CommissionRate { get; set; }
    public string? CommissionConfiguration { get; set; }
    public string? Status { get; set; }
    public string? ImageUrl { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
