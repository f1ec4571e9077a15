/*
 * Exposes customer endpoints that forward to the customer service. Create and update take form
 * data, reads and deletes take ids, and a report action passes the service output to the Report
 * helper to build the response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class CustomerController : ControllerBase
{
    private readonly ICustomerService _service;

    public CustomerController(ICustomerService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateCustomer([FromForm] CreateCustomerReqDto request) => Ok(await _service.CreateCustomerAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetCustomerById([FromQuery] long id) => Ok(await _service.GetCustomerByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetCustomers([FromQuery] GetCustomerListReqDto request) => Ok(await _service.GetCustomersAsync(request));

    [HttpGet]
    public async Task<IActionResult> DownloadCustomerReport([FromQuery] CustomerReportRequestDto request)
        => this.Report(await _service.DownloadCustomerReportAsync(request), request.Format ?? "pdf", "CustomerListing");

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCustomer(long id, [FromForm] UpdateCustomerReqDto request) => Ok(await _service.UpdateCustomerAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteCustomer(long id) => Ok(await _service.DeleteCustomerAsync(id));
}
