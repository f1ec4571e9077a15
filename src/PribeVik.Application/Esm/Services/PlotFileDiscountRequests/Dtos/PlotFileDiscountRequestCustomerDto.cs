/*
 * Customer shown with a discount list entry; first and last names default to empty strings, while
 * MiddleName, CNIC and Email may be null.
 */
namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class PlotFileDiscountRequestCustomerDto
{
    public long CustomerId { get; set; }
    public string FirstName { get; set; } = string.Empty;
    public string? MiddleName { get; set; }
    public string LastName { get; set; } = string.Empty;
    public string? CNIC { get; set; }
    public string? Email { get; set; }
}
