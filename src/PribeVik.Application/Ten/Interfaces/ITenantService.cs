/*
 * Declares tenant lifecycle operations: creation, lookup by id, domain or code, listing, update,
 * deletion, activation and deactivation. Every member returns its result wrapped in Response.
 */
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Ten.Interfaces;

public interface ITenantService
{
    /// <summary>
    /// defaultUserId is optional and defaults to null.
    /// </summary>
    Task<Response<CreateTenantResDto>> CreateTenantAsync(CreateTenantReqDto request, long? defaultUserId = null);
    Task<Response<CreateTenantResDto>> GetTenantByIdAsync(long tenantId);
    Task<Response<CreateTenantResDto>> GetTenantByDomainAsync(string domain);
    Task<Response<CreateTenantResDto>> GetTenantByCodeAsync(string tenantCode);
    Task<Response<List<CreateTenantResDto>>> GetAllTenantsAsync();
    /// <summary>
    /// Update reuses the creation request DTO.
    /// </summary>
    Task<Response<bool>> UpdateTenantAsync(long id, CreateTenantReqDto request);
    Task<Response<bool>> DeleteTenantAsync(long tenantId);
    Task<Response<bool>> ActivateTenantAsync(long tenantId);
    Task<Response<bool>> DeactivateTenantAsync(long tenantId);
    /// <summary>
    /// Returns a dedicated tenant code DTO rather than the full tenant.
    /// </summary>
    Task<Response<GetTenantCodeResDto>> GetOrCreateTenantCodeAsync(long tenantId);
}
