using Microsoft.AspNetCore.Http;

namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// Profile changes of the signed-in user; empty values leave the stored ones. ImageUrl is the new
/// profile image file.
/// </summary>
public class UpdateUserRequestDto
{
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? PhoneNumber { get; set; }
    public string? Address { get; set; }
    public DateTime? DateOfBirth { get; set; }
    public IFormFile? ImageUrl { get; set; }
}
