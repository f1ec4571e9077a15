namespace PribeVik.Application.Fms.Services.Payments.Dtos;

/// <summary>
/// Returned after creation with the new Id.
/// </summary>
public class CreatePaymentResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public decimal Amount { get; set; }
}
