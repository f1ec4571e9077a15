/*
 * Create request for a dealer together with its login user. It carries the dealer's name and
 * commission fields, an optional uploaded image, and the user's email, password and names. Because
 * it holds an IFormFile, ASP.NET Core binds it from multipart form data, not JSON.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class CreateDealerReqDto
{
    [Required]
    [MaxLength(100)]
    public string FirstName { get; set; } = null!;
    [MaxLength(100)]
    public string? MiddleName { get; set; }
    [MaxLength(100)]
    public string? LastName { get; set; }
    public decimal? CommissionRate { get; set; }
    public string? CommissionConfiguration { get; set; }
    public string? Status { get; set; }
    public bool IsActive { get; set; } = true;
    public IFormFile? ImageUrl { get; set; }
    /// <summary>
    /// The email must be present and pass the EmailAddress attribute's format check before the
    /// request reaches the service.
    /// </summary>
    [Required]
    [EmailAddress]
    public string UserEmail { get; set; } = null!;
    [Required]
    public string UserPassword { get; set; } = null!;
    [Required]
    public string UserFirstName { get; set; } = null!;
    public string? UserLastName { get; set; }
    public string? UserPhoneNumber { get; set; }
}
