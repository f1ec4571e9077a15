/*
 * Manages the records that grant one role five permission flags (view, create, edit, delete,
 * export) and an active flag on one screen. Create and the full update check in a fixed order:
 * duplicate role/screen pair, then role existence, then screen existence. The first failing check
 * sets the message, and nothing is written. Reads go through projection queries that add role,
 * screen and module names. The single-flag updates and the delete load a row by id, change one
 * field plus the modifier and modified time, and pass it back to the repository's Update.
 * Outcomes, including not found and duplicate, come back in a Response envelope with IsSuccess and
 * Message rather than as exceptions.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Ten.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Iam.Services.Roles;

/// <summary>
/// Holds no mutable state of its own: every method works only through the injected repositories,
/// mapper, logger and current-user service.
/// </summary>
public class RoleScreenPermissionService : IRoleScreenPermissionService
{
    private readonly IMapper _mapper;
    private readonly ILogger<RoleScreenPermissionService> _logger;
    /// <summary>
    /// Supplies the UserId stamped into ModifiedBy by every method that changes a row.
    /// </summary>
    private readonly ICurrentUserService _currentUserService;
    /// <summary>
    /// Role and screen repositories are used only for existence checks and are read through
    /// TableNoTracking; all writes go through this permission repository.
    /// </summary>
    private readonly IRepository<RoleScreenPermission> _roleScreenPermissionRepository;
    private readonly IRepository<Role> _roleRepository;
    private readonly IRepository<Screen> _screenRepository;

    public RoleScreenPermissionService(
        IMapper mapper,
        ILogger<RoleScreenPermissionService> logger,
        ICurrentUserService currentUserService,
        IRepository<RoleScreenPermission> roleScreenPermissionRepository,
        IRepository<Role> roleRepository,
        IRepository<Screen> screenRepository)
    {
        _mapper = mapper;
        _logger = logger;
        _currentUserService = currentUserService;
        _roleScreenPermissionRepository = roleScreenPermissionRepository;
        _roleRepository = roleRepository;
        _screenRepository = screenRepository;
    }

    /// <summary>
    /// Rejects a second row for the same RoleId and ScreenId before checking that the role and
    /// screen exist. If the pair already exists, the caller gets "Duplicate Record" even when the
    /// role or screen is missing.
    /// </summary>
    public async Task<Response<GetRoleScreenPermissionResponseDto>> CreateRoleScreenPermissionAsync(CreateRoleScreenPermissionRequestDto request)
    {
        _logger.LogInformation("CreateRoleScreenPermissionAsync Method Running");

        // Only the presence of a row matters here, so an untracked read is enough.
        var isExistAlready = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.RoleId == request.RoleId && x.ScreenId == request.ScreenId);

        if(isExistAlready != null)
        {
            return new Response<GetRoleScreenPermissionResponseDto>
            {
                IsSuccess = false,
                Message = "Duplicate Record",
                Result = null
            };
        }

        var isExistRole=await _roleRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == request.RoleId);

        if(isExistRole == null)
        {
            return new Response<GetRoleScreenPermissionResponseDto>
            {
                IsSuccess = false,
                Message = "Role not found",
                Result = null
            };
        }

        var isExistScreen=await _screenRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == request.ScreenId);

        if(isExistScreen == null)
        {
            return new Response<GetRoleScreenPermissionResponseDto>
            {
                IsSuccess = false,
                Message = "Screen not found",
                Result = null
            };
        }

        // The entity is built from the request by the AutoMapper profile; which request fields
        // reach the entity is decided there.
        var permission = _mapper.Map<RoleScreenPermission>(request);

        await _roleScreenPermissionRepository.Add(permission);

        // Re-reads the new row by permission.Id through the detail projection, so the response
        // carries role and screen names and audit fields that the request did not have. This needs
        // Add to have given the entity its key; Result is whatever that query returns.
        var created = await GetRoleScreenPermissionWithDetailsAsync(permission.Id);

        _logger.LogInformation("CreateRoleScreenPermissionAsync Method Executed");

        return new Response<GetRoleScreenPermissionResponseDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = created
        };
    }

    /// <summary>
    /// Returns "Not Found" with a null Result when the detail query finds no row for the id; the
    /// "Executed" log line is written only on the success path.
    /// </summary>
    public async Task<Response<GetRoleScreenPermissionResponseDto>> GetRoleScreenPermissionByIdAsync(long id)
    {
        _logger.LogInformation("GetRoleScreenPermissionByIdAsync Method Running");


        var data = await GetRoleScreenPermissionWithDetailsAsync(id);

        if (data == null)
        {
            return new Response<GetRoleScreenPermissionResponseDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        _logger.LogInformation("GetRoleScreenPermissionByIdAsync Method Executed");

        return new Response<GetRoleScreenPermissionResponseDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = data
        };
    }

    /// <summary>
    /// Lists permissions with optional filters, a keyword search, sorting and paging, and returns
    /// the page together with pagination info computed from the full filtered count.
    /// </summary>
    public async Task<Response<ResponseListDto<GetRoleScreenPermissionListResponseDto>>> GetRoleScreenPermissionsAsync(GetRoleScreenPermissionListRequestDto request)
    {
        _logger.LogInformation("GetRoleScreenPermissionsAsync Method Running");

        // Turns the public DTO column name into the entity path used for sorting. For example,
        // "RoleName" becomes "Role.Name"; any unlisted value, including null, becomes "Id". Every
        // arm yields a non-empty string, so the sort condition passed to OrderByIf always holds.
        request.SortBy = request.SortBy switch
        {
            nameof(GetRoleScreenPermissionListResponseDto.RoleName) => "Role.Name",
            nameof(GetRoleScreenPermissionListResponseDto.ScreenName) => "Screen.Name",
            nameof(GetRoleScreenPermissionListResponseDto.CreatedDate) => nameof(GetRoleScreenPermissionListResponseDto.CreatedDate),
            _ => nameof(GetRoleScreenPermissionListResponseDto.Id)
        };

        // Always excludes permissions whose screen or that screen's module is inactive, whatever
        // filters the request sets. Each optional filter is paired with whether its request field
        // is present. The keyword matches a substring of either the role name or the screen name.
        var query = _roleScreenPermissionRepository.TableNoTracking
            .Include(x => x.Role)
            .Include(x => x.Screen)
            .ThenInclude(c=>c!.Module)
            .Where(c => c.Screen!.Module!.IsActive == true)
            .Where(c => c.Screen!.IsActive == true)
            .WhereIf(request.Id.HasValue, x => x.Id == request.Id)
            .WhereIf(request.RoleId.HasValue, x => x.RoleId == request.RoleId)
            .WhereIf(request.ScreenId.HasValue, x => x.ScreenId == request.ScreenId)
            .WhereIf(request.IsActive.HasValue, x => x.IsActive == request.IsActive)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), x => x.Role!.Name!.Contains(request.Keyword!) || x.Screen!.Name!.Contains(request.Keyword!));

        // Counted before ordering and paging, so totalCount covers every row that passes the
        // filters, not just the returned page.
        var totalCount = await query.CountAsync();

        // SortOrder is passed negated to OrderByIf. The projection reads the related names
        // directly in the query, including ModuleName, which the single-item detail DTO does not
        // have.
        var response = await query
            .OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy, !request.SortOrder)
            .PageBy(request.PageNumber, request.PageSize)
            .Select(x => new GetRoleScreenPermissionListResponseDto
            {
                Id = x.Id,
                RoleId = x.RoleId,
                RoleName = x.Role!.Name,
                ScreenId = x.ScreenId,
                ScreenName = x.Screen!.Name,
                ScreenCode = x.Screen!.Code,
                CanView = x.CanView,
                CanCreate = x.CanCreate,
                CanEdit = x.CanEdit,
                CanDelete = x.CanDelete,
                CanExport = x.CanExport,
                IsActive = x.IsActive,
                ModuleName = x.Screen!.Module!.Name
            })
            .ToListAsync();

        // PaginationHelper gets the requested page number and size along with the total count from
        // before paging.
        var result = new ResponseListDto<GetRoleScreenPermissionListResponseDto>
        {
            Items = response,
            PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize)
        };

         _logger.LogInformation("GetRoleScreenPermissionsAsync Method Executed");

        return new Response<ResponseListDto<GetRoleScreenPermissionListResponseDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    /// <summary>
    /// Replaces every editable field of an existing permission after the same duplicate, role and
    /// screen checks as create, run in the same order. An unknown id is reported before any of
    /// them.
    /// </summary>
    public async Task<Response<bool>> UpdateRoleScreenPermissionAsync(long id, UpdateRoleScreenPermissionRequestDto request)
    {
        _logger.LogInformation("UpdateRoleScreenPermissionAsync Method Running");


        var permission = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (permission == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Excludes the row being updated (x.Id != id), so keeping the same pair is allowed.
        // Example: updating row 5, which has role 2 and screen 3, with role 2 and screen 3 finds
        // no other row and passes.
        var isExistAlready = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.RoleId == request.RoleId && x.ScreenId == request.ScreenId && x.Id != id);

        if(isExistAlready != null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Duplicate Record",
                Result = false
            };
        }

        var isExistRole=await _roleRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == request.RoleId);

        if(isExistRole == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Role not found",
                Result = false
            };
        }

        var isExistScreen=await _screenRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == request.ScreenId);

        if(isExistScreen == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Screen not found",
                Result = false
            };
        }

        // Overwrites all flags from the request rather than merging, so the caller must send the
        // current values of any flag it does not mean to change.
        permission.RoleId = request.RoleId;
        permission.ScreenId = request.ScreenId;
        permission.CanView = request.CanView;
        permission.CanCreate = request.CanCreate;
        permission.CanEdit = request.CanEdit;
        permission.CanDelete = request.CanDelete;
        permission.CanExport = request.CanExport;
        permission.IsActive = request.IsActive;
        // The modifier comes from the current user and the time is UTC; this pair is set the same
        // way in every method that writes.
        permission.ModifiedBy = _currentUserService.UserId;
        permission.ModifiedDate = DateTime.UtcNow;

        await _roleScreenPermissionRepository.Update(permission);

        _logger.LogInformation("UpdateRoleScreenPermissionAsync Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Marks the row with IsDeleted and saves it through Update instead of removing it, so the row
    /// itself stays in the table.
    /// </summary>
    public async Task<Response<bool>> DeleteRoleScreenPermissionAsync(long id)
    {
        _logger.LogInformation("DeleteRoleScreenPermissionAsync Method Running");

        var entity = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        entity.IsDeleted = true;
        entity.ModifiedBy = _currentUserService.UserId;
        entity.ModifiedDate = DateTime.UtcNow;

        await _roleScreenPermissionRepository.Update(entity);

        _logger.LogInformation("DeleteRoleScreenPermissionAsync Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Changes only CanView plus the modifier and time. Role, screen and duplicate checks are
    /// skipped because the role/screen pair does not change.
    /// </summary>
    public async Task<Response<bool>> UpdateCanViewAsync(long id, UpdatePermissionValueRequestDto request)
    {
        _logger.LogInformation("UpdateCanViewAsync Method Running");

        var entity = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        entity.CanView = request.Value;
        entity.ModifiedBy = _currentUserService.UserId;
        entity.ModifiedDate = DateTime.UtcNow;

        await _roleScreenPermissionRepository.Update(entity);

        _logger.LogInformation("UpdateCanViewAsync Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Same load, not-found and stamp sequence as the other single-flag updates, applied to
    /// CanCreate only.
    /// </summary>
    public async Task<Response<bool>> UpdateCanCreateAsync(long id, UpdatePermissionValueRequestDto request)
    {
        _logger.LogInformation("UpdateCanCreateAsync Method Running");

        var entity = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        entity.CanCreate = request.Value;
        entity.ModifiedBy = _currentUserService.UserId;
        entity.ModifiedDate = DateTime.UtcNow;

        await _roleScreenPermissionRepository.Update(entity);

        _logger.LogInformation("UpdateCanCreateAsync Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Sets CanEdit to request.Value and leaves every other flag as stored.
    /// </summary>
    public async Task<Response<bool>> UpdateCanEditAsync(long id, UpdatePermissionValueRequestDto request)
    {
        _logger.LogInformation("UpdateCanEditAsync Method Running");


        var entity = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        entity.CanEdit = request.Value;
        entity.ModifiedBy = _currentUserService.UserId;
        entity.ModifiedDate = DateTime.UtcNow;

        await _roleScreenPermissionRepository.Update(entity);

        _logger.LogInformation("UpdateCanEditAsync Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Sets CanDelete to request.Value; this only changes the permission flag and does not touch
    /// IsDeleted on the row.
    /// </summary>
    public async Task<Response<bool>> UpdateCanDeleteAsync(long id, UpdatePermissionValueRequestDto request)
    {
        _logger.LogInformation("UpdateCanDeleteAsync Method Running");


        var entity = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        entity.CanDelete = request.Value;
        entity.ModifiedBy = _currentUserService.UserId;
        entity.ModifiedDate = DateTime.UtcNow;

        await _roleScreenPermissionRepository.Update(entity);

        _logger.LogInformation("UpdateCanDeleteAsync Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Last of the five single-flag updates; sets CanExport only and returns "Not Found" with
    /// Result false for an unknown id.
    /// </summary>
    public async Task<Response<bool>> UpdateCanExportAsync(long id, UpdatePermissionValueRequestDto request)
    {
        _logger.LogInformation("UpdateCanExportAsync Method Running");

        var entity = await _roleScreenPermissionRepository.TableNoTracking
            .FirstOrDefaultAsync(x => x.Id == id);

        if (entity == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }


        entity.CanExport = request.Value;
        entity.ModifiedBy = _currentUserService.UserId;
        entity.ModifiedDate = DateTime.UtcNow;

        await _roleScreenPermissionRepository.Update(entity);

        _logger.LogInformation("UpdateCanExportAsync Method Executed");

        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Shared by create and get-by-id to build the detail DTO. The Select projection pulls
    /// Role.Name, Screen.Name and Screen.Code inside the query itself. Unlike the list, it does not
    /// filter on screen or module activity, so a permission on an inactive screen is still
    /// returned. It returns null when no row has the id.
    /// </summary>
    private async Task<GetRoleScreenPermissionResponseDto?> GetRoleScreenPermissionWithDetailsAsync(long id)
    {
        return await _roleScreenPermissionRepository.TableNoTracking
            .Include(x => x.Role)
            .Include(x => x.Screen)
            .Where(x => x.Id == id)
            .Select(x => new GetRoleScreenPermissionResponseDto
            {
                Id = x.Id,
                RoleId = x.RoleId,
                RoleName = x.Role!.Name,
                ScreenId = x.ScreenId,
                ScreenName = x.Screen!.Name,
                ScreenCode = x.Screen!.Code,
                CanView = x.CanView,
                CanCreate = x.CanCreate,
                CanEdit = x.CanEdit,
                CanDelete = x.CanDelete,
                CanExport = x.CanExport,
                IsActive = x.IsActive,
                CreatedDate = x.CreatedDate,
                CreatedBy = x.CreatedBy,
                ModifiedDate = x.ModifiedDate,
                ModifiedBy = x.ModifiedBy
            })
            .FirstOrDefaultAsync();
    }
}
