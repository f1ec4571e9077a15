/*
 * Manages tenant records: creating, reading, updating, soft-deleting, activating and deactivating
 * tenants, and issuing an encrypted form of a tenant's code. Every lookup reads through the tenant
 * repository's no-tracking query and skips rows flagged IsDeleted, so a deleted tenant is treated
 * as absent throughout. Writes pass the loaded or mapped entity back through the repository's Add
 * or Update, after the service has checked that code and domain stay unique among non-deleted
 * tenants. Creation runs in a fixed order: insert the tenant, ensure its default roles through the
 * identity service, then seed its modules and screens, with both later steps taking tenant.Id as
 * it stands after Add. Methods that write catch exceptions and turn them into a failed Response,
 * while the plain lookups let query exceptions reach the caller.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Ten.Interfaces;
using PribeVik.Application.Ten.Services.Dtos;
using PribeVik.Common.Enums;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Ten.Entities;
using PribeVik.Common.Utilities;

namespace PribeVik.Application.Ten.Services
{
    /// <summary>
    /// Implements ITenantService; its fields are all readonly injected collaborators, so the class
    /// itself holds no state between calls.
    /// </summary>
    public class TenantService : ITenantService
    {
        private readonly IRepository<Tenant> _tenantRepository;
        private readonly IRepository<User> _userRepository;
        private readonly IRepository<Role> _roleRepository;
        /// <summary>
        /// Used only by CreateDefaultRolesForTenant, to look up and create roles scoped to a tenant
        /// Id.
        /// </summary>
        private readonly IIdentityService _identityService;
        /// <summary>
        /// Supplies the UserId written to CreatedBy on creation (when no defaultUserId is given)
        /// and to ModifiedBy on updates and code generation.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;
        /// <summary>
        /// Used only during creation, to seed modules and screens for the newly inserted tenant.
        /// </summary>
        private readonly ITenantConfigurationService _tenantConfigurationService;
        private readonly ILogger<TenantService> _logger;
        private readonly IMapper _mapper;

        public TenantService(
            IRepository<Tenant> tenantRepository,
            IRepository<User> userRepository,
            IRepository<Role> roleRepository,
            IIdentityService identityService,
            ICurrentUserService currentUserService,
            ITenantConfigurationService tenantConfigurationService,
            ILogger<TenantService> logger,
            IMapper mapper)
        {
            _tenantRepository = tenantRepository;
            _userRepository = userRepository;
            _roleRepository = roleRepository;
            _identityService = identityService;
            _currentUserService = currentUserService;
            _tenantConfigurationService = tenantConfigurationService;
            _logger = logger;
            _mapper = mapper;
        }

        /// <summary>
        /// Rejects a duplicate code first, then a duplicate domain if one is given, and only then
        /// maps the request to a new Tenant and inserts it. A non-null defaultUserId takes
        /// precedence over the current user as the creator.
        /// </summary>
        public async Task<Response<CreateTenantResDto>> CreateTenantAsync(CreateTenantReqDto request, long? defaultUserId = null)
        {
            _logger.LogInformation($"{nameof(CreateTenantAsync)} Method Running");
            try
            {

                // Check if tenant code already exists
                var existingTenant = await _tenantRepository.TableNoTracking
                    .FirstOrDefaultAsync(t => t.TenantCode == request.TenantCode && !t.IsDeleted);

                // The check only considers non-deleted tenants, so a code held by a soft-deleted
                // tenant can be used again by a new one.
                if (existingTenant != null)
                {
                    return new Response<CreateTenantResDto>
                    {
                        IsSuccess = false,
                        Message = $"Tenant with code '{request.TenantCode}' already exists.",
                        Result = null
                    };
                }

                // Check if domain already exists (if provided)
                if (!string.IsNullOrEmpty(request.PrimaryDomain))
                {
                    // Runs only for a non-empty domain, so any number of tenants may be created
                    // without a PrimaryDomain.
                    var existingDomain = await _tenantRepository.TableNoTracking
                        .FirstOrDefaultAsync(t => t.PrimaryDomain == request.PrimaryDomain && !t.IsDeleted);

                    if (existingDomain != null)
                    {
                        return new Response<CreateTenantResDto>
                        {
                            IsSuccess = false,
                            Message = $"Tenant with domain '{request.PrimaryDomain}' already exists.",
                            Result = null
                        };
                    }
                }


                // Create new tenant
                var tenant = _mapper.Map<Tenant>(request);
                // These fields are set after mapping, so they hold these values whatever the
                // mapping fills in from the request.
                tenant.CreatedDate = DateTime.UtcNow;
                // Example: with defaultUserId = 5, CreatedBy is 5; with null, it falls back to
                // _currentUserService.UserId.
                tenant.CreatedBy = defaultUserId ?? _currentUserService.UserId;
                tenant.IsActive = true;
                tenant.IsDeleted = false;

                // Must come before the role and seeding calls, since both are passed tenant.Id
                // read after this insert.
                await _tenantRepository.Add(tenant);

                // Create default roles for the tenant
                await CreateDefaultRolesForTenant(tenant.Id);

                // Seed modules and screens for the tenant
                await _tenantConfigurationService.SeedModulesAndScreens(tenant.Id);

                _logger.LogInformation($"{nameof(CreateTenantAsync)} Method Executed - Tenant created with ID: {tenant.Id}");

                // The result is mapped from the entity after Add rather than from the request, so
                // it reflects the audit and status fields set above.
                return new Response<CreateTenantResDto>
                {
                    IsSuccess = true,
                    Message = "Created Successfully",
                    Result = _mapper.Map<CreateTenantResDto>(tenant)
                };
            }
            catch (Exception ex)
            {
                // Also reached when role creation or seeding throws after Add, so a failed response
                // here can leave the tenant row in place.
                _logger.LogError(ex, $"{nameof(CreateTenantAsync)} - Error creating tenant");
                return new Response<CreateTenantResDto>
                {
                    IsSuccess = false,
                    Message = $"Error creating tenant: {ex.Message}",
                    Result = null
                };
            }
        }

        /// <summary>
        /// Finds the tenant regardless of IsActive; only IsDeleted hides it. There is no try/catch,
        /// so a query failure propagates to the caller.
        /// </summary>
        public async Task<Response<CreateTenantResDto>> GetTenantByIdAsync(long tenantId)
        {
            _logger.LogInformation($"{nameof(GetTenantByIdAsync)} Method Running");
            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

            if (tenant == null)
            {
                return new Response<CreateTenantResDto>
                {
                    IsSuccess = false,
                    Message = $"Not Found",
                    Result = null
                };
            }

            return new Response<CreateTenantResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = _mapper.Map<CreateTenantResDto>(tenant)
            };
        }

        public async Task<Response<CreateTenantResDto>> GetTenantByDomainAsync(string domain)
        {
            _logger.LogInformation($"{nameof(GetTenantByDomainAsync)} Method Running");
            // Null and empty are rejected before querying; a whitespace-only domain still reaches
            // the query.
            if (string.IsNullOrEmpty(domain))
            {
                return new Response<CreateTenantResDto>
                {
                    IsSuccess = false,
                    Message = "Domain cannot be empty",
                    Result = null
                };
            }

            // Unlike the Id and code lookups, this one also requires IsActive, so a deactivated
            // tenant is not found by domain but is still found by Id or code.
            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.PrimaryDomain == domain && !t.IsDeleted && t.IsActive);

            if (tenant == null)
            {
                return new Response<CreateTenantResDto>
                {
                    IsSuccess = false,
                    Message = $"Tenant with domain '{domain}' not found",
                    Result = null
                };
            }

            return new Response<CreateTenantResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = _mapper.Map<CreateTenantResDto>(tenant)
            };
        }

        public async Task<Response<CreateTenantResDto>> GetTenantByCodeAsync(string tenantCode)
        {
            _logger.LogInformation($"{nameof(GetTenantByCodeAsync)} Method Running");
            // Null and empty are rejected before querying; whitespace still reaches the query.
            if (string.IsNullOrEmpty(tenantCode))
            {
                return new Response<CreateTenantResDto>
                {
                    IsSuccess = false,
                    Message = "Tenant code cannot be empty",
                    Result = null
                };
            }

            // Inactive tenants are returned here, since only IsDeleted is filtered.
            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.TenantCode == tenantCode && !t.IsDeleted);

            if (tenant == null)
            {
                return new Response<CreateTenantResDto>
                {
                    IsSuccess = false,
                    Message = $"Tenant with code '{tenantCode}' not found",
                    Result = null
                };
            }

            return new Response<CreateTenantResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = _mapper.Map<CreateTenantResDto>(tenant)
            };
        }

        public async Task<Response<List<CreateTenantResDto>>> GetAllTenantsAsync()
        {
            _logger.LogInformation($"{nameof(GetAllTenantsAsync)} Method Running");
            // Inactive tenants are included and the list is ordered by Name. No rows yield a
            // successful response with an empty list.
            var tenants = await _tenantRepository.TableNoTracking
                .Where(t => !t.IsDeleted)
                .OrderBy(t => t.Name)
                .ToListAsync();
            var result = _mapper.Map<List<CreateTenantResDto>>(tenants);
            return new Response<List<CreateTenantResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Loads the tenant, checks that a changed code or domain would not clash with another
        /// non-deleted tenant, then maps the request onto the loaded entity and saves it.
        /// </summary>
        public async Task<Response<bool>> UpdateTenantAsync(long id, CreateTenantReqDto request)
        {
            _logger.LogInformation($"{nameof(UpdateTenantAsync)} Method Running");
            try
            {
                var existingTenant = await _tenantRepository.TableNoTracking
                    .FirstOrDefaultAsync(t => t.Id == id && !t.IsDeleted);

                // A missing or soft-deleted tenant both return Not Found, so a deleted tenant
                // cannot be edited here.
                if (existingTenant == null)
                {
                    return new Response<bool>
                    {
                        IsSuccess = false,
                        Message = "Not Found",
                        Result = false
                    };
                }

                // Check if code is being changed and if new code already exists
                if (existingTenant.TenantCode != request.TenantCode)
                {
                    // Only runs when the code actually changes; t.Id != id keeps the tenant from
                    // clashing with itself. Example: changing ABC to XYZ fails if another
                    // non-deleted tenant already holds XYZ.
                    var codeExists = await _tenantRepository.TableNoTracking
                        .FirstOrDefaultAsync(t => t.TenantCode == request.TenantCode && t.Id != id && !t.IsDeleted);

                    if (codeExists != null)
                    {
                        return new Response<bool>
                        {
                            IsSuccess = false,
                            Message = $"Tenant with code '{request.TenantCode}' already exists.",
                            Result = false
                        };
                    }
                }

                // Check if domain is being changed and if new domain already exists
                if (!string.IsNullOrEmpty(request.PrimaryDomain) && existingTenant.PrimaryDomain != request.PrimaryDomain)
                {
                    // Skipped when the request's domain is null or empty or unchanged; the lookup
                    // excludes this tenant and soft-deleted ones.
                    var domainExists = await _tenantRepository.TableNoTracking
                        .FirstOrDefaultAsync(t => t.PrimaryDomain == request.PrimaryDomain && t.Id != id && !t.IsDeleted);

                    if (domainExists != null)
                    {
                        return new Response<bool>
                        {
                            IsSuccess = false,
                            Message = $"Tenant with domain '{request.PrimaryDomain}' already exists.",
                            Result = false
                        };
                    }
                }

                // Update tenant
                _mapper.Map(request, existingTenant);
                existingTenant.ModifiedDate = DateTime.UtcNow;
                // ModifiedBy always comes from the current user here; unlike creation, there is no
                // parameter to override it.
                existingTenant.ModifiedBy = _currentUserService.UserId;

                // The entity came from a no-tracking query, so the changes are stored only by
                // passing it back through Update.
                await _tenantRepository.Update(existingTenant);
                _logger.LogInformation($"{nameof(UpdateTenantAsync)} Method Executed");

                return new Response<bool>
                {
                    IsSuccess = true,
                    Message = "Updated Successfully",
                    Result = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"{nameof(UpdateTenantAsync)} - Error updating tenant");
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = $"Error updating tenant: {ex.Message}",
                    Result = false
                };
            }
        }

        /// <summary>
        /// Soft delete: the row stays, but every lookup in this service filters IsDeleted, so the
        /// tenant then behaves as absent. Deleting a missing or already deleted tenant returns Not
        /// Found.
        /// </summary>
        public async Task<Response<bool>> DeleteTenantAsync(long tenantId)
        {
            _logger.LogInformation($"{nameof(DeleteTenantAsync)} Method Running");
            try
            {

                var tenant = await _tenantRepository.TableNoTracking
                    .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

                if (tenant == null)
                {
                    return new Response<bool>
                    {
                        IsSuccess = false,
                        Message = "Not Found",
                        Result = false
                    };
                }

                // Soft delete
                tenant.IsDeleted = true;
                // IsActive is cleared together with IsDeleted, so a deleted tenant is never left
                // marked active.
                tenant.IsActive = false;
                await _tenantRepository.Update(tenant);
                _logger.LogInformation($"{nameof(DeleteTenantAsync)} Method Executed");

                return new Response<bool>
                {
                    IsSuccess = true,
                    Message = "Deleted Successfully",
                    Result = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"{nameof(DeleteTenantAsync)} - Error deleting tenant");
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = $"Error deleting tenant: {ex.Message}",
                    Result = false
                };
            }
        }

        /// <summary>
        /// The lookup filters IsDeleted, so a soft-deleted tenant cannot be brought back through
        /// this method. Activating an already active tenant still writes and reports success.
        /// </summary>
        public async Task<Response<bool>> ActivateTenantAsync(long tenantId)
        {
            _logger.LogInformation($"{nameof(ActivateTenantAsync)} Method Running");
            try
            {
                var tenant = await _tenantRepository.TableNoTracking
                    .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

                if (tenant == null)
                {
                    return new Response<bool>
                    {
                        IsSuccess = false,
                        Message = "Not Found",
                        Result = false
                    };
                }

                tenant.IsActive = true;
                await _tenantRepository.Update(tenant);
                _logger.LogInformation($"{nameof(ActivateTenantAsync)} Method Executed");

                return new Response<bool>
                {
                    IsSuccess = true,
                    Message = "Tenant activated successfully",
                    Result = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"{nameof(ActivateTenantAsync)} - Error activating tenant");
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = $"Error activating tenant: {ex.Message}",
                    Result = false
                };
            }
        }

        /// <summary>
        /// After this, GetTenantByDomainAsync no longer finds the tenant, while the Id and code
        /// lookups still return it. Deactivating an already inactive tenant still writes and
        /// reports success.
        /// </summary>
        public async Task<Response<bool>> DeactivateTenantAsync(long tenantId)
        {
            _logger.LogInformation($"{nameof(DeactivateTenantAsync)} Method Running");
            try
            {

                var tenant = await _tenantRepository.TableNoTracking
                    .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

                if (tenant == null)
                {
                    return new Response<bool>
                    {
                        IsSuccess = false,
                        Message = "Not Found",
                        Result = false
                    };
                }

                tenant.IsActive = false;
                await _tenantRepository.Update(tenant);
                _logger.LogInformation($"{nameof(DeactivateTenantAsync)} Method Executed");

                return new Response<bool>
                {
                    IsSuccess = true,
                    Message = "Tenant deactivated successfully",
                    Result = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"{nameof(DeactivateTenantAsync)} - Error deactivating tenant");
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = $"Error deactivating tenant: {ex.Message}",
                    Result = false
                };
            }
        }

        /// <summary>
        /// Computes an encrypted form of TenantCode on first request and stores it, so later calls
        /// return the stored value without encrypting again.
        /// </summary>
        public async Task<Response<GetTenantCodeResDto>> GetOrCreateTenantCodeAsync(long tenantId)
        {
            _logger.LogInformation($"{nameof(GetOrCreateTenantCodeAsync)} Method Running");
            // This lookup sits outside the try block, so a query failure here propagates rather
            // than becoming a failed Response.
            var tenant = await _tenantRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Id == tenantId && !t.IsDeleted);

            if (tenant == null)
            {
                return new Response<GetTenantCodeResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            try
            {
                // If EncryptedCode is already available, return it
                if (!string.IsNullOrEmpty(tenant.EncryptedCode))
                {
                    // No write happens on this path; the stored value is returned as is.
                    return new Response<GetTenantCodeResDto>
                    {
                        IsSuccess = true,
                        Message = "Fectched Successfully",
                        Result = new GetTenantCodeResDto { EncryptedCode = tenant.EncryptedCode }
                    };
                }

                // Otherwise, encrypt the TenantCode and save it
                tenant.EncryptedCode = Cryptography.Encrypt(tenant.TenantCode, "<TENANT_CODE_KEY>");
                // The generation is recorded as a modification by the current user.
                tenant.ModifiedDate = DateTime.UtcNow;
                tenant.ModifiedBy = _currentUserService.UserId;

                // Once this is saved, the next call for the same tenant takes the early return
                // above.
                await _tenantRepository.Update(tenant);
                _logger.LogInformation($"{nameof(GetOrCreateTenantCodeAsync)} Generated and saved EncryptedCode for tenant {tenantId}");

                return new Response<GetTenantCodeResDto>
                {
                    IsSuccess = true,
                    Message = "Fectched Successfully",
                    Result = new GetTenantCodeResDto { EncryptedCode = tenant.EncryptedCode }
                };
            }
            catch (Exception ex)
            {
                // Failures from encryption or the update land here; a failed Update leaves
                // EncryptedCode unsaved, so a later call tries again.
                _logger.LogError(ex, $"{nameof(GetOrCreateTenantCodeAsync)} - Error getting/creating tenant code");
                return new Response<GetTenantCodeResDto>
                {
                    IsSuccess = false,
                    Message = $"Error: {ex.Message}",
                    Result = null
                };
            }
        }

        /// <summary>
        /// Ensures the Admin and User roles exist for the tenant. Errors are logged and rethrown,
        /// so tenant creation reports the failure.
        /// </summary>
        private async Task CreateDefaultRolesForTenant(long tenantId)
        {
            try
            {
                // Role names come from the Admin and User enum descriptions, so changing a
                // description changes which role names are looked up and created.
                var defaultRoles = new[] { RolesEnum.Admin.DescriptionAttr(), RolesEnum.User.DescriptionAttr() };

                foreach (var roleName in defaultRoles)
                {
                    // Each role is looked up for this tenant before creating, so only missing
                    // roles are created and a repeat call for the same tenant adds nothing.
                    var existingRole = await _identityService.GetRoleAsync(roleName, tenantId);
                    if (existingRole == null)
                    {
                        await _identityService.CreateRoleAsync(roleName, tenantId);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Error creating default roles for tenant {tenantId}");
                // A bare throw keeps the original stack trace while handing the exception to
                // CreateTenantAsync's catch block.
                throw;
            }
        }
    }
}
