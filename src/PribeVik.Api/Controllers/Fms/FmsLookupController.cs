/*
 * Supplies reference lists for the finance screens to authenticated callers. Each parameterless
 * GET calls one method on the injected lookup service and returns its result unchanged in a 200
 * response. The lists cover status and type values as well as existing bank accounts, payment
 * methods and GL accounts.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Fms.Interfaces;

namespace PribeVik.Api.Controllers.Fms;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class FmsLookupController : ControllerBase
{
    private readonly IFmsLookupService _service;

    public FmsLookupController(IFmsLookupService service) => _service = service;

    /// <summary>
    /// None of these actions binds any input, so every caller receives the same list from the
    /// service. Each list has a fixed URL, such as api/FmsLookup/GetBankAccountTypes.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetBankAccountTypes() => Ok(await _service.GetBankAccountTypesAsync());

    [HttpGet]
    public async Task<IActionResult> GetPaymentStatuses() => Ok(await _service.GetPaymentStatusesAsync());

    [HttpGet]
    public async Task<IActionResult> GetPaymentInstrumentMethods() => Ok(await _service.GetPaymentInstrumentMethodsAsync());

    [HttpGet]
    public async Task<IActionResult> GetPaymentClearingStatuses() => Ok(await _service.GetPaymentClearingStatusesAsync());

    [HttpGet]
    public async Task<IActionResult> GetGlAccountTypes() => Ok(await _service.GetGlAccountTypesAsync());

    [HttpGet]
    public async Task<IActionResult> GetGlPeriodStatuses() => Ok(await _service.GetGlPeriodStatusesAsync());

    [HttpGet]
    public async Task<IActionResult> GetGlJournalSourceTypes() => Ok(await _service.GetGlJournalSourceTypesAsync());

    [HttpGet]
    public async Task<IActionResult> GetGlJournalStatuses() => Ok(await _service.GetGlJournalStatusesAsync());

    /// <summary>
    /// The last three lookups read entities rather than status or type values, so their contents
    /// change as records are added through the other finance controllers.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetPaymentMethods() => Ok(await _service.GetPaymentMethodsAsync());

    [HttpGet]
    public async Task<IActionResult> GetBankAccounts() => Ok(await _service.GetBankAccountsAsync());

    [HttpGet]
    public async Task<IActionResult> GetGlAccounts() => Ok(await _service.GetGlAccountsAsync());
}
