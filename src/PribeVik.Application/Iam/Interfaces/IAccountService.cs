using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces
{
    /// <summary>
    /// User account contract covering registration, login, profile, status, roles and comments.
    /// Every method returns a Task of the response wrapper.
    /// </summary>
    public interface IAccountService
    {
        /// <summary>
        /// Returns the non-generic Response, so no data comes back. A single registration DTO
        /// serves both create and update.
        /// </summary>
        Task<Response> CreateUpdateUser(RegistrationRequestDto request);
        Task<Response<AuthenticationResponseDto>> LoginAsync(AuthenticationRequestDto request);
        Task<Response<GetProfileSettingsDto>> UpdateProfileSettings(UpdateUserRequestDto request);
        /// <summary>
        /// These take no user id, so the user is resolved inside the implementation rather than
        /// passed in by the caller.
        /// </summary>
        Task<Response<GetProfileSettingsDto>> GetProfileSettings();
        Task<Response<GetUserListingResponseDto>> GetUserDetails();
        Task<Response<GetUserTokenDetailsResponseDto>> GetUserTokenDetails();
        /// <summary>
        /// Takes PasswordResetRequestDto, while ResetPassword takes ResetPasswordRequestDto. The
        /// two are easy to mix up.
        /// </summary>
        Task<Response<bool>> ChangePassword(PasswordResetRequestDto request);
        Task<Response<bool>> ForgotPassword(ForgotPasswordRequestDto request);
        Task<Response<bool>> ResetPassword(ResetPasswordRequestDto request);
        Task<Response<bool>> VerifyEmail(VerifyEmailRequestDto request);
        Task<Response<ResponseListDto<GetUserListingResponseDto>>> GetUsers(GetUserListingRequestDto request);
        
        /// <summary>
        /// Get all lookups for user management (Roles, Statuses)
        /// </summary>
        Task<Response<UserLookupDto>> GetUserLookupsAsync();
        
        /// <summary>
        /// Bulk update multiple users (status change)
        /// </summary>
        Task<Response<bool>> BulkUpdateUsersAsync(BulkUpdateUsersRequestDto request);
        
        /// <summary>
        /// Export users to Excel
        /// </summary>
        Task<Response<byte[]>> ExportUsersAsync(ExportUsersRequestDto request);
        
        /// <summary>
        /// Delete user and all related data (profile, user-role assignments)
        /// </summary>
        Task<Response<bool>> DeleteUser(long? userId);
        /// <summary>
        /// Returns the same DTO type that CreateUpdateUser accepts, so a fetched user can be sent
        /// straight back to it.
        /// </summary>
        Task<Response<RegistrationRequestDto>> GetUserDetailsByUserId(long userId);
        /// <summary>
        /// Seeding is tied to the tenant id passed in, which the caller must always supply.
        /// </summary>
        Task<Response<bool>> SeedSuperAdmin(long tenantId);
        
        /// <summary>
        /// Get all profiles a user has access to (basic info, profile data, roles, and status)
        /// </summary>
        Task<Response<GetUserProfileAccessResponseDto>> GetUserProfileAccessAsync(long userId);
        
        /// <summary>
        /// Get user activity logs with pagination
        /// </summary>
        Task<Response<ResponseListDto<GetUserActivityResponseDto>>> GetUserActivityAsync(GetUserActivityRequestDto request);
        
        /// <summary>
        /// Change user status (Active, Locked, Disabled) and log the action
        /// </summary>
        Task<Response<bool>> ChangeUserStatusAsync(ChangeUserStatusRequestDto request);
        
        /// <summary>
        /// Add a comment/note for a user
        /// </summary>
        Task<Response<GetUserCommentResponseDto>> AddUserCommentAsync(AddUserCommentRequestDto request);
        
        /// <summary>
        /// Get all comments for a user
        /// </summary>
        Task<Response<ResponseListDto<GetUserCommentResponseDto>>> GetUserCommentsAsync(long userId);
        
        /// <summary>
        /// Get user share link (read-only or editable)
        /// </summary>
        Task<Response<GetUserShareLinkResponseDto>> GetUserShareLinkAsync(long userId, bool readOnly = true);

        /// <summary>
        /// Takes only a user id and no target status, unlike ChangeUserStatusAsync.
        /// </summary>
        Task<Response<bool>> ActivateDeactivateUser(long userId);
        
        /// <summary>
        /// Assign a role to a user
        /// </summary>
        Task<Response<bool>> AssignRoleToUserAsync(long userId, long roleId);
        
        /// <summary>
        /// Remove a role from a user
        /// </summary>
        Task<Response<bool>> RemoveRoleFromUserAsync(long userId, long roleId);
        
        /// <summary>
        /// Get all user-role assignments for a user
        /// </summary>
        Task<Response<List<RoleLookupDto>>> GetUserRolesByUserIdAsync(long userId);
    }
}
