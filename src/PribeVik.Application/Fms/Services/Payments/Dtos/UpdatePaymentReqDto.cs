/*
 * Holds the new values for an existing payment, with the same fields and Name length limit as
 * creation.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Fms.Services.Payments.Dtos;

public class UpdatePaymentReqDto
{
    [MaxLength(200)]
    public string? Name { get; set; }
    public long PartyId { get; set; }
    public DateTime PaymentDate { get; set; }
    public decimal Amount { get; set; }
    public bool IsCredit { get; set; }
    public long PaymentMethodId { get; set; }
    public long PaymentStatusId { get; set; }
    public long? PaymentInstrumentMethodId { get; set; }
    public long? PaymentClearingStatusId { get; set; }
    /// <summary>
    /// With no initializer this is false when a request omits it, unlike creation's default of
    /// true.
    /// </summary>
    public bool IsActive { get; set; }
}
