/*
 * Id, code and name of a payment plan for a lookup list.
 */
namespace PribeVik.Application.Esm.Services.Lookups.Dtos;

public class PaymentPlanLookupResDto
{
    public long Id { get; set; }
    public string? Code { get; set; }
    public string? Name { get; set; }
}
