/*
 * Declares the role operations that each return a Response wrapper: creating, deleting and
 * activating or deactivating roles, listing roles for a request DTO, and fetching a lookup list.
 */
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces;

public interface IRoleService
{
    Task<Response<bool>> CreateRole(CreateRoleRequestDto request);
    Task<Response<bool>> DeleteRole(long Id);
    Task<Response<bool>> ActivateDeactivateRole(long Id);
    Task<Response<ResponseListDto<GetRolesResponseDto>>> GetRoles(GetRolesRequestDto request);
    Task<Response<List<RoleLookupDto>>> GetRoleLookups();
}
