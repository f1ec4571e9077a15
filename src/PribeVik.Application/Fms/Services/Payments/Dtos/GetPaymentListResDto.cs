namespace PribeVik.Application.Fms.Services.Payments.Dtos;

/// <summary>
/// One row of a payment list page, with the method and status names.
/// </summary>
public class GetPaymentListResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public CustomerBasicDto? Party { get; set; }
    public DateTime PaymentDate { get; set; }
    public decimal Amount { get; set; }
    public bool IsCredit { get; set; }
    public string? PaymentMethodName { get; set; }
    public string? PaymentStatusName { get; set; }
    public bool IsActive { get; set; }
    public DateTime CreatedDate { get; set; }
}
