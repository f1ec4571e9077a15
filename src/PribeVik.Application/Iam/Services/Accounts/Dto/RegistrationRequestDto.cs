namespace PribeVik.Application.Iam.Services.Accounts.Dto;

/// <summary>
/// Creates a user when Id is null or 0, otherwise updates that user. The e-mail is also the user name.
/// </summary>
public class RegistrationRequestDto
{
    public long? Id { get; set; }
    public string Email { get; set; } = null!;
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? PhoneNumber { get; set; }
    public List<long>? RoleIds { get; set; }
}
