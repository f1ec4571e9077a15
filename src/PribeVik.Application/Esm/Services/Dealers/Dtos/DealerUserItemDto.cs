/*
 * A user linked to a dealer: the link's own id, the user's id, contact fields and the active flag.
 */
namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class DealerUserItemDto
{
    public long DealerUserId { get; set; }
    public long UserId { get; set; }
    public string? Email { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? PhoneNumber { get; set; }
    public bool IsActive { get; set; }
}
