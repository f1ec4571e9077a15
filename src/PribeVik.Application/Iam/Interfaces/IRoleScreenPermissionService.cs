using PribeVik.Common.Models.Responses;
using PribeVik.Application.Iam.Services.Roles.Dto;

namespace PribeVik.Application.Iam.Interfaces;

/// <summary>
/// Service interface for role screen permission management.
/// </summary>
public interface IRoleScreenPermissionService
{
    /// <summary>
    /// Creates a new role screen permission.
    /// </summary>
    Task<Response<GetRoleScreenPermissionResponseDto>> CreateRoleScreenPermissionAsync(CreateRoleScreenPermissionRequestDto request);

    /// <summary>
    /// Gets a role screen permission by ID.
    /// </summary>
    Task<Response<GetRoleScreenPermissionResponseDto>> GetRoleScreenPermissionByIdAsync(long id);

    /// <summary>
    /// Gets all role screen permissions with optional filtering.
    /// </summary>
    Task<Response<ResponseListDto<GetRoleScreenPermissionListResponseDto>>> GetRoleScreenPermissionsAsync(GetRoleScreenPermissionListRequestDto request);

    /// <summary>
    /// Updates a role screen permission.
    /// </summary>
    Task<Response<bool>> UpdateRoleScreenPermissionAsync(long id, UpdateRoleScreenPermissionRequestDto request);

    /// <summary>
    /// Deletes a role screen permission.
    /// </summary>
    Task<Response<bool>> DeleteRoleScreenPermissionAsync(long id);

    /// <summary>
    /// Updates the CanView flag for a role screen permission.
    /// </summary>
    Task<Response<bool>> UpdateCanViewAsync(long id, UpdatePermissionValueRequestDto request);

    /// <summary>
    /// Updates the CanCreate flag for a role screen permission.
    /// </summary>
    Task<Response<bool>> UpdateCanCreateAsync(long id, UpdatePermissionValueRequestDto request);

    /// <summary>
    /// Updates the CanEdit flag for a role screen permission.
    /// </summary>
    Task<Response<bool>> UpdateCanEditAsync(long id, UpdatePermissionValueRequestDto request);

    /// <summary>
    /// Updates the CanDelete flag for a role screen permission.
    /// </summary>
    Task<Response<bool>> UpdateCanDeleteAsync(long id, UpdatePermissionValueRequestDto request);

    /// <summary>
    /// Updates the CanExport flag for a role screen permission.
    /// </summary>
    Task<Response<bool>> UpdateCanExportAsync(long id, UpdatePermissionValueRequestDto request);
}
