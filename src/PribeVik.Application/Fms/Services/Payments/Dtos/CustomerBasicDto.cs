namespace PribeVik.Application.Fms.Services.Payments.Dtos;

/// <summary>
/// The party of a payment: its id and joined name.
/// </summary>
public class CustomerBasicDto
{
    public long Id { get; set; }
    public string? FullName { get; set; }
}
