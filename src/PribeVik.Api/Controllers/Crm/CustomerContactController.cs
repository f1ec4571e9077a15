/*
 * Handles customer contact create, read, list, update and delete for authenticated callers by
 * forwarding each request to the contact service and wrapping its result in 200 OK.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class CustomerContactController : ControllerBase
{
    private readonly ICustomerContactService _service;

    public CustomerContactController(ICustomerContactService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateCustomerContact([FromBody] CreateCustomerContactReqDto request) => Ok(await _service.CreateCustomerContactAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetCustomerContactById([FromQuery] long id) => Ok(await _service.GetCustomerContactByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetCustomerContacts([FromQuery] GetCustomerContactListReqDto request) => Ok(await _service.GetCustomerContactsAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCustomerContact(long id, [FromBody] UpdateCustomerContactReqDto request) => Ok(await _service.UpdateCustomerContactAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteCustomerContact(long id) => Ok(await _service.DeleteCustomerContactAsync(id));
}
