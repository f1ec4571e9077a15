/*
 * Provides create, read, list, update and delete endpoints for customer addresses, each delegating
 * to the address service and returning its result as 200 OK. Create and update read JSON bodies,
 * while id lookups and list filters come from the query string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class CustomerAddressController : ControllerBase
{
    private readonly ICustomerAddressService _service;

    public CustomerAddressController(ICustomerAddressService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateCustomerAddress([FromBody] CreateCustomerAddressReqDto request) => Ok(await _service.CreateCustomerAddressAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetCustomerAddressById([FromQuery] long id) => Ok(await _service.GetCustomerAddressByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetCustomerAddresses([FromQuery] GetCustomerAddressListReqDto request) => Ok(await _service.GetCustomerAddressesAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCustomerAddress(long id, [FromBody] UpdateCustomerAddressReqDto request) => Ok(await _service.UpdateCustomerAddressAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteCustomerAddress(long id) => Ok(await _service.DeleteCustomerAddressAsync(id));
}
