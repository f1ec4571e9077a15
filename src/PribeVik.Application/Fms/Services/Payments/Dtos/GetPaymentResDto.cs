namespace PribeVik.Application.Fms.Services.Payments.Dtos;

/// <summary>
/// Full payment detail with the party and the names of its method, status, instrument and
/// clearing status.
/// </summary>
public class GetPaymentResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public long PartyId { get; set; }
    public CustomerBasicDto? Party { get; set; }
    public DateTime PaymentDate { get; set; }
    public decimal Amount { get; set; }
    public bool IsCredit { get; set; }
    public long PaymentMethodId { get; set; }
    public string? PaymentMethodName { get; set; }
    public long PaymentStatusId { get; set; }
    public string? PaymentStatusName { get; set; }
    public long? PaymentInstrumentMethodId { get; set; }
    public string? PaymentInstrumentMethodName { get; set; }
    public long? PaymentClearingStatusId { get; set; }
    public string? PaymentClearingStatusName { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
