/*
 * Lets authenticated callers create, read, list, update and delete payments. Each action passes
 * its bound input to the injected payment service and returns the outcome with Ok.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.Payments.Dtos;

namespace PribeVik.Api.Controllers.Fms;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PaymentController : ControllerBase
{
    private readonly IPaymentService _service;

    public PaymentController(IPaymentService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreatePayment([FromBody] CreatePaymentReqDto request) => Ok(await _service.CreatePaymentAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetPaymentById([FromQuery] long id) => Ok(await _service.GetPaymentByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetPayments([FromQuery] GetPaymentListReqDto request) => Ok(await _service.GetPaymentsAsync(request));

    /// <summary>
    /// The payment id is taken from the path following UpdatePayment or DeletePayment; the update
    /// body carries the changed fields.
    /// </summary>
    [HttpPut("{id}")]
    public async Task<IActionResult> UpdatePayment(long id, [FromBody] UpdatePaymentReqDto request) => Ok(await _service.UpdatePaymentAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeletePayment(long id) => Ok(await _service.DeletePaymentAsync(id));
}
