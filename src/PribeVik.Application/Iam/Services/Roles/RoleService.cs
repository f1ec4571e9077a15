/*
 * Manages a tenant's roles: creating or renaming them, toggling their active state, deleting them
 * by renaming, and listing them paged or as lookups. Every repository query is limited to the
 * current user's TenantId. Each method that changes a role refuses to touch the one whose name
 * equals the SuperAdmin description. Role rows are read from the repository's TableNoTracking and
 * written back with Update, while creation and removal also go through the identity service.
 * Results are wrapped in Response<T>, where IsSuccess reports the outcome and Message gives the
 * reason.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using FluentValidation;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Common.Enums;
using PribeVik.Common.Exceptions;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;
using System.Transactions;

namespace PribeVik.Application.Iam.Services.Roles;

public class RoleService : IRoleService
{
    private readonly IMapper _mapper;
    private readonly ILogger<RoleService> _logger;
    private readonly ICurrentUserService _currentUserService;
    private readonly IIdentityService _identityService;
    private readonly IRepository<Role> _roleRepository;

    public RoleService(
        IMapper mapper,
        ILogger<RoleService> logger, 
        ICurrentUserService currentUserService, 
        IIdentityService identityService,
        IRepository<Role> roleRepo)
    {
        _mapper = mapper;
        _logger = logger;
        _currentUserService = currentUserService;
        _identityService = identityService;
        _roleRepository = roleRepo;
    }

    public async Task<Response<bool>> CreateRole(CreateRoleRequestDto request)
    {
        _logger.LogInformation("CreateRole Method Running");
        // Rejects a request whose new name is the SuperAdmin name, so neither a create nor a
        // rename can produce a second role with that name.
        if (request.RoleName == EnumHelper.DescriptionAttr(RolesEnum.SuperAdmin))
            return new Response<bool>
            {
                IsSuccess = false,
                Message = $"You cannot manipulate {EnumHelper.DescriptionAttr(RolesEnum.SuperAdmin)}",
                Result = false
            };

        Role role = new Role();
        if (request.Id != null)
        {

            // Compares stored names with the trimmed, lower-cased request name and skips the role
            // itself, so "  Editor " is looked up as "editor". A match returns IsSuccess false
            // with Result true, so callers must read IsSuccess.
            if (await _roleRepository.TableNoTracking.AnyAsync(x => x.TenantId == _currentUserService.TenantId && (x.Name.Equals(request.RoleName.Trim().ToLower())) && (x.Id != request.Id)))
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Duplicate Record",
                    Result = true
                };
            }

            role = await _roleRepository.TableNoTracking
                .Where(x => (x.TenantId == _currentUserService.TenantId) && (x.Id == request.Id))
                .FirstOrDefaultAsync();
            if (role == null)
                return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
            // This checks the stored name, not the requested one. The earlier check only saw the
            // new name, so without this the SuperAdmin role could be renamed to something else.
            if (role.Name == EnumHelper.DescriptionAttr(RolesEnum.SuperAdmin))
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = $"You cannot manipulate {EnumHelper.DescriptionAttr(RolesEnum.SuperAdmin)}",
                    Result = false
                };
            role.Description = request.Description;
            role.Name = request.RoleName;
            // Name and NormalizedName both take RoleName exactly as sent, untrimmed and in its
            // original case.
            role.NormalizedName = request.RoleName;

            await _roleRepository.Update(role);
        }
        else
        {
            // Applies the same duplicate rule as the update branch, but with no Id to exclude.
            if (await _roleRepository.TableNoTracking.AnyAsync(x => (x.TenantId == _currentUserService.TenantId) && ((x.Name.Equals(request.RoleName.Trim().ToLower())))))
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Duplicate Record",
                    Result = true
                };
            }

            long tenantId = _currentUserService.TenantId;
            // The identity service creates the role, which is then fetched back by name and tenant
            // so the description can be saved on the stored entity. That save is skipped when the
            // lookup returns null or no description was sent.
            await _identityService.CreateRoleAsync(request.RoleName, tenantId);
            role = await _identityService.GetRoleAsync(request.RoleName, tenantId);
            if (role != null && request.Description != null)
            {
                role.Description = request.Description;
                await _roleRepository.Update(role);
            }
        }
         _logger.LogInformation("CreateRole Method Executed");
        return new Response<bool>
        { IsSuccess = true, Message = request.Id == null ? "Created Successfully" : "Updated Successfully",Result = true };
    }

    /// <summary>
    /// Toggles the role's IsActive; the super administrator role is blocked.
    /// </summary>
    public async Task<Response<bool>> ActivateDeactivateRole(long Id)
    {

        _logger.LogInformation("ActivateDeactivateRole Method Running");
        long tenantId = _currentUserService.TenantId;
        // Returns null when no role with this Id exists in the tenant.
        var role = await _roleRepository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == Id && x.TenantId == tenantId);
        if (role == null)
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        if (role.Name == EnumHelper.DescriptionAttr(RolesEnum.SuperAdmin))
            return new Response<bool>
            {
                IsSuccess = false,
                Message = $"You cannot manipulate {EnumHelper.DescriptionAttr(RolesEnum.SuperAdmin)}",
                Result = false
            };

        // After the flip, IsActive holds the new state, so a role that was active turns inactive
        // and the reply says "Deactivated".
        role.IsActive = !role.IsActive;
        await _roleRepository.Update(role);

        _logger.LogInformation("ActivateDeactivateRole Method Executed");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = role.IsActive ? "Activated" : "Deactivated",
            Result = true
        };
    }

    public async Task<Response<bool>> DeleteRole(long Id)
    {
        _logger.LogInformation("DeleteRole Method Running");
        long tenantId = _currentUserService.TenantId;
        // An unknown Id, or a role belonging to another tenant, falls through to the "Unable to
        // Delete" reply.
        var role = await _roleRepository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == Id && x.TenantId == tenantId);
        if (role != null)
        {
            if (role.Name == EnumHelper.DescriptionAttr(RolesEnum.SuperAdmin))
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = $"You cannot manipulate {EnumHelper.DescriptionAttr(RolesEnum.SuperAdmin)}",
                    Result = false
                };


            // The old description is overwritten with a JSON record of the delete: the acting
            // user's Id, the former name under LastName, and the UTC time.
            role.Description = JsonConvert.SerializeObject(new
            {
                Method = "Delete",
                PerformedByUserId = _currentUserService.UserId,
                LastName = role.Name,
                DatePerformed = DateTime.UtcNow
            });


            // The tick suffix frees the name for reuse, because the duplicate checks in CreateRole
            // do not filter on IsDeleted. For example, Editor becomes Editor_isDeleted followed by
            // the current tick count.
            role.Name += $"_isDeleted{DateTime.UtcNow.Ticks}";
            role.NormalizedName += $"_isDeleted{DateTime.UtcNow.Ticks}";
            await _roleRepository.Update(role);
            // The renamed role is saved first and then passed to the identity service. Only that
            // call's result sets IsSuccess and Result, while Message stays the same either way.
            bool result = await _identityService.DeleteRoleAsync(role);

            _logger.LogInformation("DeleteRole Method Executed");
            return new Response<bool>
            {
                IsSuccess = result,
                Message = "Deleted Successfully",
                Result = result
            };
        }

        _logger.LogInformation("DeleteRole Method Executed");
        return new Response<bool>
        {
            IsSuccess = false,
            Message = $"Unable to Delete",
            Result = false
        };
    }

    public async Task<Response<ResponseListDto<GetRolesResponseDto>>> GetRoles(GetRolesRequestDto request)
    {
        _logger.LogInformation("GetRoles Method Running");
        // SortBy is limited to exactly "Name" or "CreatedDate", matched by case. Anything else,
        // including null or "name", becomes "Id", so only these column names reach OrderByIf and
        // its condition is always true.
        request.SortBy = request.SortBy switch
        {
            "Name" => "Name",
            "CreatedDate" => "CreatedDate",
            _ => "Id"
        };

        ResponseListDto<GetRolesResponseDto> result = new ResponseListDto<GetRolesResponseDto>();
        long tenantId = _currentUserService.TenantId;
        // Deleted roles are excluded. Each WhereIf adds its filter only when that request field is
        // set, and Keyword matches any part of the name.
        var roles = _roleRepository.TableNoTracking
                    .Where(x => (x.TenantId == tenantId) && (!x.IsDeleted))
             .WhereIf(request.Id.HasValue, x => x.Id == request.Id)
             .WhereIf(request.Status.HasValue, x => x.IsActive == request.Status)
             .WhereIf(!string.IsNullOrEmpty(request.Keyword),
                x => x.Name.Contains(request.Keyword)
             )
             .OrderByIf(!string.IsNullOrEmpty(request.SortBy), 
                request.SortBy, request.SortOrder == false);

        // Counting before PageBy gives the total of all matching roles, which the pagination info
        // is built from.
        int totalCount = await roles.CountAsync();
        List<GetRolesResponseDto> items;
        // ProjectTo builds the mapping into the query itself, so rows are shaped into
        // GetRolesResponseDto by the database rather than loaded as entities first.
        items = await roles
                   .PageBy(request.PageNumber, request.PageSize)
                   .ProjectTo<GetRolesResponseDto>(_mapper.ConfigurationProvider)
                   .ToListAsync();
        result.Items = items;
        result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize);
        _logger.LogInformation("GetRoles Method Executed");
        return new Response<ResponseListDto<GetRolesResponseDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    public async Task<Response<List<RoleLookupDto>>> GetRoleLookups()
    {
        _logger.LogInformation("GetRoleLookups Method Running");
        long tenantId = _currentUserService.TenantId;
        // Returns an unpaged list of the tenant's active, non-deleted roles ordered by name. Code
        // and Name both carry the role name, with null turned into an empty string.
        var lookups = await _roleRepository.TableNoTracking
            .Where(x => (x.TenantId == tenantId) && (!x.IsDeleted) && x.IsActive)
            .OrderBy(x => x.Name)
            .Select(x => new RoleLookupDto
            {
                Id = x.Id,
                Code = x.Name ?? string.Empty,
                Name = x.Name ?? string.Empty
            })
            .ToListAsync();
        _logger.LogInformation("GetRoleLookups Method Executed");
        return new Response<List<RoleLookupDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = lookups
        };
    }
}
