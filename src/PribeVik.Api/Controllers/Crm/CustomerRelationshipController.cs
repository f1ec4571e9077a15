/*
 * Forwards customer relationship create, read, list, update and delete calls to the relationship
 * service for authenticated callers. Whatever the service produces is returned inside 200 OK, so
 * outcomes the service reports as failures also arrive with that status.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;

namespace PribeVik.Api.Controllers.Crm;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class CustomerRelationshipController : ControllerBase
{
    private readonly ICustomerRelationshipService _service;

    public CustomerRelationshipController(ICustomerRelationshipService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateCustomerRelationship([FromBody] CreateCustomerRelationshipReqDto request) => Ok(await _service.CreateCustomerRelationshipAsync(request));

    [HttpGet]
    public async Task<IActionResult> GetCustomerRelationshipById([FromQuery] long id) => Ok(await _service.GetCustomerRelationshipByIdAsync(id));

    [HttpGet]
    public async Task<IActionResult> GetCustomerRelationships([FromQuery] GetCustomerRelationshipListReqDto request) => Ok(await _service.GetCustomerRelationshipsAsync(request));

    [HttpPut("{id}")]
    public async Task<IActionResult> UpdateCustomerRelationship(long id, [FromBody] UpdateCustomerRelationshipReqDto request) => Ok(await _service.UpdateCustomerRelationshipAsync(id, request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteCustomerRelationship(long id) => Ok(await _service.DeleteCustomerRelationshipAsync(id));
}
