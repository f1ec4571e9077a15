/*
 * Handles payment plan configuration endpoints for authenticated callers. Each create, read, list,
 * update and delete request goes to the configuration service, and its result is returned as 200
 * OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.PaymentPlanConfigs.Dtos;

namespace PribeVik.Api.Controllers.Esm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class PaymentPlanConfigController : ControllerBase
{
    private readonly IPaymentPlanConfigService _service;

    /// <summary>
    /// The injected service is kept in a readonly field for the lifetime of this controller
    /// instance.
    /// </summary>
    public PaymentPlanConfigController(IPaymentPlanConfigService service)
    {
        _service = service;
    }

    [HttpPost]
    public async Task<IActionResult> CreatePaymentPlanConfig([FromBody] CreatePaymentPlanConfigReqDto request) => Ok(await _service.CreatePaymentPlanConfigAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetPaymentPlanConfigById([FromQuery] long id) => Ok(await _service.GetPaymentPlanConfigByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetPaymentPlanConfigs([FromQuery] GetPaymentPlanConfigListReqDto request) => Ok(await _service.GetPaymentPlanConfigsAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdatePaymentPlanConfig(long id, [FromBody] UpdatePaymentPlanConfigReqDto request) => Ok(await _service.UpdatePaymentPlanConfigAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeletePaymentPlanConfig(long id) => Ok(await _service.DeletePaymentPlanConfigAsync(id));
}
