/*
 * Handles user accounts across tenants: sign-in with failed-attempt lockout and page permissions,
 * user creation and editing, password and email flows, profile images in blob storage, listing and
 * export, status changes, roles, comments and share links. Each public method writes a method
 * audit and then reads or writes users through the identity service or the generic repositories.
 * It reports the outcome as a Response with IsSuccess and a message instead of throwing. The
 * anonymous flows (login, forgot, reset and verify) first call MockUserByDomainAsync, which sets
 * the current user's tenant from a tid header or from the request's domain, so LoginAsync's lookup
 * by name uses that tenant. A user's status is not a stored column but is derived from
 * EmailConfirmed, LockoutEnabled and LockoutEnd: SetUserStatus writes those columns and GetUsers
 * reads them back in a fixed priority order.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Common.Constants;
using PribeVik.Common.Enums;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Common.Models.Settings;
using PribeVik.Common.Utilities;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Constants;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Entities.Cosmos;
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Ten.Entities;
using PribeVik.Application.Iam.Services.Roles.Dto;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Text;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Iam.Services.Accounts;

/// <summary>
/// Keeps no state of its own beyond the injected services. The one shared mutable value is the
/// current-user context, which MockUserByDomainAsync and SeedSuperAdmin overwrite through
/// SetMockUser and which most methods read for UserId and TenantId, so the order of calls inside a
/// method matters.
/// </summary>
public class AccountService : IAccountService
{
    /// <summary>
    /// Supplies UserId and TenantId for the request; SetMockUser calls in this class replace them
    /// partway through a method.
    /// </summary>
    private readonly ICurrentUserService _currentUser;
    private readonly IMapper _mapper;
    private readonly ILogger<AccountService> _logger;
    private readonly IIdentityService _identityService;
    private readonly ITokenGenerator _tokenGenerator;
    private readonly IRepository<User> _userRepository;
    private readonly IEmailSender _emailSender;
    /// <summary>
    /// Supplies DefaultPassword, DefaultUserEmail, DefaultFirstName, DefaultLastName and APIBaseURL
    /// to the methods below.
    /// </summary>
    private readonly AppSettings _appSettings;
    private readonly IRepository<Tenant> _tenantRepository;
    private readonly IRepository<UserRole> _userRoleRepository;
    private readonly IStorageService _storageService;
    /// <summary>
    /// Role-screen permission rows, loaded with their Screen and Module, from which LoginAsync
    /// builds AllowedPages.
    /// </summary>
    private readonly IRepository<RoleScreenPermission> _roleScreenPermissionRepository;
    /// <summary>
    /// Read only by MockUserByDomainAsync, for the tid, Origin, Referer and Host values of the
    /// current request.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IAuditService _auditService;
    private readonly IBackgroundNotificationService _backgroundNotificationService;
    private readonly IRepository<Role> _roleRepository;
    private readonly IRepository<UserComment> _userCommentRepository;
    /// <summary>
    /// System log rows, read by GetUserActivityAsync per user.
    /// </summary>
    private readonly IRepository<SystemLog> _systemLogRepository;
    /// <summary>
    /// Turns the flattened user rows in ExportUsersAsync into a file of the requested format.
    /// </summary>
    private readonly IReportRenderer _reportRenderer;

    public AccountService(IMapper mapper, ILogger<AccountService> logger, IIdentityService identityService,
        ITokenGenerator tokenGenerator, IRepository<User> userRepository, ICurrentUserService currentUser, IEmailSender emailSender, IOptions<AppSettings> appSettings, IRepository<Tenant> tenantRepository, IRepository<UserRole> userRoleRepository, IStorageService storageService, IRepository<RoleScreenPermission> roleScreenPermissionRepository, IHttpContextAccessor httpContextAccessor, IAuditService auditService, IBackgroundNotificationService backgroundNotificationService,
        IRepository<Role> roleRepository, IRepository<UserComment> userCommentRepository, IRepository<SystemLog> systemLogRepository, IReportRenderer reportRenderer)
    {
        _currentUser = currentUser;
        _mapper = mapper;
        _logger = logger;
        _identityService = identityService;
        _tokenGenerator = tokenGenerator;
        _userRepository = userRepository;
        _emailSender = emailSender;
        // The options value is read once here and kept for the instance's lifetime.
        _appSettings = appSettings.Value;
        _tenantRepository = tenantRepository;
        _userRoleRepository = userRoleRepository;
        _storageService = storageService;
        _roleScreenPermissionRepository = roleScreenPermissionRepository;
        _httpContextAccessor = httpContextAccessor;
        _auditService = auditService;
        _backgroundNotificationService = backgroundNotificationService;
        _roleRepository = roleRepository;
        _userCommentRepository = userCommentRepository;
        _systemLogRepository = systemLogRepository;
        _reportRenderer = reportRenderer;
    }

    /// <summary>
    /// Login
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<Response<AuthenticationResponseDto>> LoginAsync(AuthenticationRequestDto request)
    {
        // Only the user name is put in the method audit, so the password never enters it.
        _auditService.LogMethodAudit(new { request.Username });
        _logger.LogInformation(message: "LoginAsync Method Running");

        // Must run before the lookup, because it sets _currentUser.TenantId, which the next line
        // passes to FindByUserNameAsync. Its boolean result is ignored, so when no tenant is
        // resolved the lookup uses whatever tenant the context already held.
        await MockUserByDomainAsync();

        var user = await _identityService.FindByUserNameAsync(request.Username, _currentUser.TenantId);
        // An unknown user and a wrong password both get "Invalid Credentials", so the response
        // does not tell them apart; only the audit reason differs.
        if(user==null)
        {
            _logger.LogInformation(message: $"{nameof(LoginAsync)} Method Executed User not found");
            // user is null here, so LogLoginAttempt records the name as "Unknown" and sends no
            // notification.
            LogLoginAttempt(user, _currentUser.TenantId, false, "User not found");
            return new Response<AuthenticationResponseDto>
            {
                IsSuccess = false,
                Message = "Invalid Credentials",
                Result = null
            };
        }

        // The mapped copy is what gets written back for the failed count and the unlock, while
        // user stays as loaded and feeds the token, the role lookup and the response mapping.
        var userCopy = _mapper.Map<User>(user);

        // A lock applies only while LockoutEnd is in the future. For example, a user locked at
        // 10:00 for 30 minutes is refused at 10:20 and reaches the password check at 10:31. A
        // refusal here does not add to the failed count.
        if (user.LockoutEnabled && user.LockoutEnd != null && user.LockoutEnd > DateTime.UtcNow)
        {
            _logger.LogInformation(message: $"{nameof(LoginAsync)} Method Executed Account Locked");
            LogLoginAttempt(user, _currentUser.TenantId, false, "Account locked");
            return new Response<AuthenticationResponseDto>
            {
                IsSuccess = false,
                Message = "Account Locked",
                Result = null
            };
        }
        if (await ValidateUser(request, user))
        {
            // The Response from GenerateUserToken becomes the login result; MapUser later replaces
            // its Result but carries over the token, roles and pages set in this block.
            var userResponse=await _tokenGenerator.GenerateUserToken(user);

            var roles=await _identityService.GetUserRolesAsync(user);
            // Role holds the first role name, or an empty string when the user has none; Roles
            // holds them all.
            userResponse.Result.Role = roles.FirstOrDefault() ?? string.Empty;
            userResponse.Result.Roles = roles;

            // Role ids come from non-deleted UserRole rows, separately from the names above,
            // because permissions are keyed by RoleId.
            var userRoleIds = await _userRoleRepository.TableNoTracking
                .Where(ur => ur.UserId == user.Id && !ur.IsDeleted)
                .Select(ur => ur.RoleId)
                .ToListAsync();

            if (userRoleIds.Any())
            {
                // Super Admin is detected by a case-insensitive substring test on role names, so
                // "super admin" or "Tenant Super Admin" also count. Such users skip the role
                // filter in GetUserAllowedPagesAsync and receive every permission row.
                userResponse.Result.AllowedPages = await GetUserAllowedPagesAsync(userRoleIds, roles.Any(c => c.ToUpper().Contains("Super Admin".ToUpper())));
            }
            else
            {
                // A user with no UserRole rows gets an empty list rather than null.
                userResponse.Result.AllowedPages = new List<ModulePermissionDto>();
            }

            MapUser(user, userResponse);
            // A successful sign-in clears LockoutEnd, AccessFailedCount and LockoutEnabled on the
            // copy and saves it, so earlier failures no longer count toward the next lock.
            await UnLockAccount(userCopy);

            _logger.LogInformation(message: $"{nameof(LoginAsync)} {ApplicationConstants.METHOD_EXECUTED} {request.Username}");
            LogLoginAttempt(user, _currentUser.TenantId, true);

            return userResponse;
        }
        else
        {
            // The fifth failure in a row (count 4 to 5) sets a 30-minute lock, while counts 1 to 4
            // only store the number. The count is reset only by a successful sign-in or by an
            // Active or activate status change, so after the lock expires one more failure (5 to
            // 6) locks again at once.
            userCopy.AccessFailedCount += 1;
            if(userCopy.AccessFailedCount >= 5)
            {
                userCopy.LockoutEnd = DateTime.UtcNow.AddMinutes(30);
                userCopy.LockoutEnabled = true;
            }
            // The raised count, and any lock, are saved even though the sign-in fails.
            await _userRepository.Update(userCopy);

            _logger.LogInformation(message: $"{nameof(LoginAsync)} {ApplicationConstants.METHOD_EXECUTED} {request.Username} Invalid Credentials");
            LogLoginAttempt(user, _currentUser.TenantId, false, "Invalid credentials");

            return new Response<AuthenticationResponseDto>
            {
                IsSuccess = false,
                Message = "Invalid Credentials",
                Result = null
            };
        }
    }

    /// <summary>
    /// Writes one audit entry per sign-in outcome: Information with event UserLogin on success, and
    /// Warning with event UserLoginFailed on failure. User name, email, reason and UTC time go into
    /// a JSON properties string. user may be null for an unknown name, which leaves userId null.
    /// tenantId is the tenant LoginAsync resolved.
    /// </summary>
    private void LogLoginAttempt(User? user, long tenantId, bool isSuccess, string? failureReason = null)
    {
        var userId = user?.Id;
        var userName = user?.UserName;
        var userEmail = user?.Email;
        
        // With no reason given, the description says "Invalid credentials", but the JSON's
        // FailureReason keeps the null.
        var description = isSuccess 
            ? $"User '{userName}' logged in successfully" 
            : $"Failed login attempt for user '{userName ?? "Unknown"}'. Reason: {failureReason ?? "Invalid credentials"}";
        
        var additionalInfo = JsonConvert.SerializeObject(new
        {
            Method = "Authentication",
            Result = isSuccess ? "LoginSuccess" : "LoginFailed",
            UserName = userName,
            Email = userEmail,
            FailureReason = failureReason,
            Timestamp = DateTime.UtcNow
        });
        
        _auditService.LogAudit(
            isSuccess ? "Information" : "Warning",
            description,
            isSuccess ? "UserLogin" : "UserLoginFailed",
            "AccountService",
            userId,
            tenantId,
            additionalInfo
        );
        
        // Create in-app notification for successful login
        if (isSuccess && userId.HasValue)
        {
            // Only a successful sign-in with a known id produces an in-app notification; failures
            // leave only the audit entry.
            var notificationRequest = new Application.Common.Services.Notifications.Dto.CreateNotificationRequestDto
            {
                UserId = userId.Value,
                Title = "Login Successful",
                Message = "You have successfully logged in",
                Type = "Success",
                Data = JsonConvert.SerializeObject(new
                {
                    Method = "Authentication",
                    Result = "LoginSuccess",
                    Timestamp = DateTime.UtcNow
                })
            };
            // The tenant and user id are passed explicitly instead of being read from the
            // current-user context.
            _backgroundNotificationService.CreateNotificationAsync(notificationRequest, tenantId, userId.Value);
        }
    }
    /// <summary>
    /// Registration Info
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<Response> CreateUpdateUser(RegistrationRequestDto request)
    {
        // Creates a user when Id is null or 0 and updates the stored user otherwise; both paths
        // end in a plain Response whose message says which path ran.
        _auditService.LogMethodAudit(request);
        _logger.LogInformation(message: "CreateUpdateUser Method Running");

        var user = new User();

        // Null and 0 both mean create; the same test chooses the success message at the end.
        if (request.Id == null || request.Id == 0)
        {
            // The email is compared with NormalizedUserName across all tenants, and deleted users
            // are ignored, so a name freed by DeleteUser's renaming can be used again.
            if (await GetUserByUsername(request.Email) != null)
            {
                return new Response {  IsSuccess = false, Message = "Duplicate Record" };
            }
            user = _mapper.Map<User>(request);
            // A fresh security stamp is set before creation; VerifyEmail later compares its token
            // directly with this stamp.
            user.SecurityStamp=Guid.NewGuid().ToString();
            // Every new user starts with the configured default password; the registration email's
            // reset token is how the user sets their own.
            var password = _appSettings.DefaultPassword;
            var result=await _identityService.CreateUserAsync(user, password);

            if (!result.Succeeded)
            {
                // Only the first identity error's text is returned; with no errors listed the
                // generic text is used.
                return new Response { IsSuccess=false, Message = result.Errors.FirstOrDefault()?.Description ?? "Failed to create user" };
            }

            // Roles are added one at a time by id, after creation, because each assignment needs
            // the created user.
            if(request.RoleIds!=null && request.RoleIds.Any())
            {
                foreach (var roleId in request.RoleIds)
                {
                    await _identityService.AddToRoleAsync(user, roleId);
                }
            }

            // The registration email carries a password reset token, the same kind ForgotPassword
            // sends, so the user completes setup through ResetPassword, which also marks the email
            // confirmed.
            await _emailSender.SendUserRegistrationEmail(user.Email,user.UserName, await _identityService.GeneratePasswordResetTokenAsync(user));
        }
        else
        {
            // The update path loads the user through the identity service so that UpdateUserAsync
            // can save the mapped changes.
            user = await _identityService.FindByIdAsync(request.Id.Value);
            if (user == null)
            {
                return new Response { IsSuccess = false, Message = "Not Found" };
            }
            else
            {
                // The request's email is overwritten with the stored one before mapping, so an
                // update never changes a user's email.
                request.Email = user.Email;
                _mapper.Map(request, user);
                var result = await _identityService.UpdateUserAsync(user);

                if (!result.Succeeded)
                {
                    return new Response { IsSuccess=false,Message = result.Errors.FirstOrDefault()?.Description ?? "Failed to update user" };
                }

                // A null or empty RoleIds leaves the existing roles untouched; a non-empty list is
                // handed to UpdateUserRolesAsync.
                if(request.RoleIds!=null && request.RoleIds.Any())
                {
                    await _identityService.UpdateUserRolesAsync(user, request.RoleIds);
                }
            }
        }

        _logger.LogInformation(message: "CreateUpdateUser Method Executed");
        return new Response
        {
            Message = (request.Id is null or 0) ? "User is Created Successfully" : "User is Updated Successfully"
        };
    }

    /// <summary>
    /// Validates the specified request.
    /// </summary>
    private async Task<bool> ValidateUser(AuthenticationRequestDto request, User user)
    {
        // Returns false for a null user without calling the identity service; LoginAsync already
        // returns earlier for an unknown name, so in practice only the password check decides.
        if (user == null)
        {
            return false;
        }

        var result=await _identityService.CheckPasswordAsync(user, request.Password);
        if(!result)
        {
                return false;
        }
        return true;
    }

    /// <summary>
    /// Gets the user by username.
    /// </summary>
    private async Task<User> GetUserByUsername(string username, long? tenantId = null)
    {
        var query = _userRepository.TableNoTracking
            .Where(x => x.NormalizedUserName == username.ToUpperInvariant() && !x.IsDeleted);
        
        // Without tenantId the search spans every tenant, which is how CreateUpdateUser and
        // SeedSuperAdmin call it.
        if (tenantId.HasValue)
        {
            query = query.Where(x => x.TenantId == tenantId.Value);
        }
        
        return await query.FirstOrDefaultAsync();
    }

    /// <summary>
    /// Maps the user from input object
    /// </summary>
    /// <param name="user"></param>
    /// <param name="userResponse"></param>
    private void MapUser(User user, Response<AuthenticationResponseDto> userResponse)
    {
        // Mapping the user produces a new DTO holding the profile fields. The token, roles, role
        // and pages are saved first and copied onto it, because assigning result replaces the
        // whole Result object. Any other value set on the old Result is dropped.
        var result=_mapper.Map<AuthenticationResponseDto>(user);
        var token =userResponse.Result.Token;
        var roles = userResponse.Result.Roles;
        var role = userResponse.Result.Role;
        var allowedPages = userResponse.Result.AllowedPages;
        userResponse.Result = result;
        userResponse.Result.Token = token;
        userResponse.Result.Roles = roles;
        userResponse.Result.Role = role;
        userResponse.Result.AllowedPages = allowedPages;
    }

    /// <summary>
    /// Gets the user's allowed pages based on role-screen permissions
    /// </summary>
    /// <param name="userRoleIds">List of user's role IDs</param>
    /// <param name="isSuperAdmin">Whether the user is a Super Admin</param>
    /// <returns>List of ModulePermissionDto containing allowed pages grouped by module</returns>
    private async Task<List<ModulePermissionDto>> GetUserAllowedPagesAsync(List<long> userRoleIds, bool isSuperAdmin)
    {
        // For ordinary users, only permissions that can view, are active and belong to one of the
        // user's roles are loaded, and only on active, non-deleted screens and modules. For Super
        // Admin the filter is skipped entirely, so every row of every role is loaded, including
        // inactive screens and modules.
        var rolePermissions = await _roleScreenPermissionRepository.TableNoTracking
            .Include(rsp => rsp.Screen)
                .ThenInclude(s => s.Module)
            .WhereIf(!isSuperAdmin, rsp =>
                userRoleIds.Contains(rsp.RoleId) &&
                rsp.CanView == true &&
                rsp.IsActive == true &&
                rsp.Screen.IsDeleted == false &&
                rsp.Screen.IsActive == true &&
                rsp.Screen.Module.IsDeleted == false &&
                rsp.Screen.Module.IsActive == true)
            .ToListAsync();

        // Group by Module and combine permissions
        var modulePermissions = rolePermissions
            .GroupBy(rsp => rsp.Screen.ModuleId)
            .Select(g => new ModulePermissionDto
            {
                ModuleId = g.First().Screen.Module.Id,
                ModuleName = g.First().Screen.Module.Name,
                ModuleCode = g.First().Screen.Module.Code,
                BaseUrl = g.First().Screen.Module.BaseUrl,
                Icon = g.First().Screen.Module.Icon,
                Color = g.First().Screen.Module.Color,
                SequenceNumber = g.First().Screen.Module.SequenceNumber,
                IsActive = g.First().Screen.Module.IsActive,
                Screens = g.GroupBy(rsp => rsp.ScreenId)
                    .Select(sg =>
                    {
                        // Flags are OR-ed across all of the user's rows for a screen: if role A
                        // gives CanView only and role B gives CanEdit on the same screen, the
                        // screen reports both as true. IsActive needs at least one active row and
                        // an active screen.
                        var screenPermissions = sg.ToList();
                        return new ScreenPermissionDto
                        {
                            ScreenId = sg.First().Screen.Id,
                            ScreenName = sg.First().Screen.Name,
                            ScreenCode = sg.First().Screen.Code,
                            RouteUrl = sg.First().Screen.RouteUrl,
                            Icon = sg.First().Screen.Icon,
                            Color = sg.First().Screen.Color,
                            SequenceNumber = sg.First().Screen.SequenceNumber,
                            CanView = screenPermissions.Any(p => p.CanView),
                            CanCreate = screenPermissions.Any(p => p.CanCreate),
                            CanEdit = screenPermissions.Any(p => p.CanEdit),
                            CanDelete = screenPermissions.Any(p => p.CanDelete),
                            CanExport = screenPermissions.Any(p => p.CanExport),
                            IsActive = screenPermissions.Any(p => p.IsActive) && sg.First().Screen.IsActive
                        };
                    })
                    .OrderBy(s => s.SequenceNumber)
                    .ToList()
            })
            .OrderBy(m => m.SequenceNumber)
            .ToList();

        // A module appears only when at least one permission row survives the filter, since
        // grouping starts from those rows. Module fields come from a group's first row, and
        // modules and their screens are each ordered by SequenceNumber.
        return modulePermissions;
    }

    public async Task<Response<GetProfileSettingsDto>> UpdateProfileSettings(UpdateUserRequestDto request)
    {
        // Only the editable text fields and date are audited; the uploaded file is left out.
        _auditService.LogMethodAudit(new { request.FirstName, request.LastName, request.PhoneNumber, request.Address, request.DateOfBirth });
        _logger.LogInformation(message: "UpdateProfileSettings Method Running");

        // Always works on the signed-in user, whose id comes from the current-user context and not
        // from the request.
        var user = await _identityService.FindByIdAsync(_currentUser.UserId);
        if (user == null)
        {
            _logger.LogWarning(message: $"{nameof(UpdateProfileSettings)} User not found for ID: {_currentUser.UserId}");
            return new Response<GetProfileSettingsDto>
            {
                IsSuccess = false,
                Message = "User not found",
                Result = null
            };
        }

        // A null or zero-length file skips image handling entirely, and only the text fields are
        // considered.
        if (request.ImageUrl != null && request.ImageUrl.Length > 0)
        {
            try
            {
                // Validate file type
                var allowedExtensions = new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
                // The extension comes from the client's file name and is lower-cased, so
                // "Photo.PNG" passes as ".png", while a name without an extension fails. The
                // file's content is not examined.
                var fileExtension = Path.GetExtension(request.ImageUrl.FileName)?.ToLowerInvariant();
                if (string.IsNullOrEmpty(fileExtension) || !allowedExtensions.Contains(fileExtension))
                {
                    _logger.LogWarning(message: $"{nameof(UpdateProfileSettings)} Invalid file type: {fileExtension}");
                    return new Response<GetProfileSettingsDto>
                    {
                        IsSuccess = false,
                        Message = "Invalid file type. Only image files are allowed.",
                        Result = null
                    };
                }

                // Validate file size (5MB max)
                if (request.ImageUrl.Length > 5 * 1024 * 1024)
                {
                    // The limit is 5 * 1024 * 1024 = 5,242,880 bytes; a file of exactly that size
                    // is accepted.
                    _logger.LogWarning(message: $"{nameof(UpdateProfileSettings)} File size too large: {request.ImageUrl.Length} bytes");
                    return new Response<GetProfileSettingsDto>
                    {
                        IsSuccess = false,
                        Message = "File size exceeds the maximum allowed size of 5MB.",
                        Result = null
                    };
                }

                // The name combines UTC ticks, the user id and the extension, such as
                // "<ticks>_12_profileImage.png" for user 12, so repeated uploads by one user get
                // distinct names.
                var fileName = $"{DateTime.UtcNow.Ticks}_{_currentUser.UserId}_profileImage{fileExtension}";
                // The new image is uploaded before the old one is deleted, so a failed upload
                // leaves the current picture in place.
                var imageUrl = await _storageService.UploadFileAsync(request.ImageUrl, fileName);

                if (!string.IsNullOrEmpty(imageUrl))
                {
                    // Delete old image if exists
                    if (!string.IsNullOrEmpty(user.ProfileImage))
                    {
                        try
                        {
                            // A failed delete of the old blob only logs a warning, and the new URL
                            // is still stored.
                            await _storageService.DeleteDocument(user.ProfileImage);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogWarning(ex, message: $"{nameof(UpdateProfileSettings)} Failed to delete old profile image: {user.ProfileImage}");
                        }
                    }
                    // The URL returned by the upload is stored; GetProfileSettings and GetUsers
                    // turn it into a signed URL when reading.
                    user.ProfileImage = imageUrl;
                }
                else
                {
                    _logger.LogWarning(message: $"{nameof(UpdateProfileSettings)} Failed to upload profile image");
                    return new Response<GetProfileSettingsDto>
                    {
                        IsSuccess = false,
                        Message = "Failed to upload profile image. Please try again.",
                        Result = null
                    };
                }
            }
            catch (Exception ex)
            {
                // Any exception during validation or upload ends the method, so none of the text
                // fields are saved either.
                _logger.LogError(ex, message: $"{nameof(UpdateProfileSettings)} Error uploading profile image");
                return new Response<GetProfileSettingsDto>
                {
                    IsSuccess = false,
                    Message = "An error occurred while uploading the profile image.",
                    Result = null
                };
            }
        }

        // Update user properties
        if (!string.IsNullOrEmpty(request.FirstName))
        {
            // Each text field changes only when the request holds a non-empty value, so a field
            // cannot be cleared here: null or "" leaves it unchanged.
            user.FirstName = request.FirstName;
        }

        if (!string.IsNullOrEmpty(request.LastName))
        {
            user.LastName = request.LastName;
        }

        if (!string.IsNullOrEmpty(request.PhoneNumber))
        {
            user.PhoneNumber = request.PhoneNumber;
        }

        if (!string.IsNullOrEmpty(request.Address))
        {
            user.Address = request.Address;
        }

        if(request.DateOfBirth.HasValue)
        {
            // DateOfBirth likewise changes only when a value is provided.
            user.DateOfBirth = request.DateOfBirth;
        }

        // One repository update saves the text fields and any new image URL together.
        var result = await _userRepository.Update(user);
        if(!result)
        {
            _logger.LogWarning(message: $"{nameof(UpdateProfileSettings)} Failed to update user profile");
            return new Response<GetProfileSettingsDto>
            {
                IsSuccess = false,
                Message = "Failed to update profile. Please try again.",
                Result = null
            };
        }

        // The profile is read back through GetProfileSettings, so the caller gets the stored
        // values with a signed image URL. That call writes its own method audit, and its message
        // is replaced.
        var response = await GetProfileSettings();
        response.Message = "Updated Successfully";

        _logger.LogInformation(message: "UpdateProfileSettings Method Executed");
        return response;
    }

    public async Task<Response<GetProfileSettingsDto>> GetProfileSettings()
    {
        _auditService.LogMethodAudit();
        _logger.LogInformation(message: "GetProfileSettings Method Running");

        // Reads the current user's row untracked, straight from the repository.
        var user = await _userRepository.TableNoTracking.FirstOrDefaultAsync(x=>x.Id==_currentUser.UserId);
        if (user == null)
        {
            _logger.LogWarning(message: $"{nameof(GetProfileSettings)} User not found for ID: {_currentUser.UserId}");
            return new Response<GetProfileSettingsDto>
            {
                IsSuccess = false,
                Message = "User not found",
                Result = null
            };
        }

        var result = _mapper.Map<GetProfileSettingsDto>(user);
        var roles = await _identityService.GetUserRolesAsync(user);
        // Role holds the first role name, or an empty string when there are none.
        result.Role = roles.FirstOrDefault() ?? string.Empty;
        
        // Ensure AllowedPages is not null
        if (result.AllowedPages == null)
        {
            // AllowedPages defaults to an empty list so this response never carries null there;
            // this method does not compute pages.
            result.AllowedPages = new List<PagePermissionDto>();
        }

        // Generate SAS token for profile image if exists
        if (!string.IsNullOrEmpty(result.ProfileImage))
        {
            try
            {
                // The stored URL is reduced to a blob name and replaced by whatever
                // GenerateSasToken returns for it. An empty blob name leaves the stored value as
                // it is.
                var blobName = ExtractBlobNameFromUrl(result.ProfileImage);
                if (!string.IsNullOrEmpty(blobName))
                {
                    result.ProfileImage = _storageService.GenerateSasToken(blobName, null);
                }
            }
            catch (Exception ex)
            {
                // On failure the stored URL is returned unchanged.
                _logger.LogWarning(ex, message: $"{nameof(GetProfileSettings)} Failed to generate SAS token for profile image: {result.ProfileImage}");
                // Keep original URL if SAS generation fails
            }
        }

        _logger.LogInformation(message: "GetProfileSettings Method Executed");
        return new Response<GetProfileSettingsDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    public async Task<Response<GetUserTokenDetailsResponseDto>> GetUserTokenDetails()
    {
        _auditService.LogMethodAudit();
        _logger.LogInformation(message: "GetUserTokenDetails Method Running");

        // The user returned by the identity service for the current id is mapped into the
        // token-details DTO, and IsSuccess is always true here.
        var user = await _identityService.FindByIdAsync(_currentUser.UserId);
        var response = _mapper.Map<GetUserTokenDetailsResponseDto>(user);

        _logger.LogInformation(message: "GetUserTokenDetails Method Executed");
        return new Response<GetUserTokenDetailsResponseDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = response
        };
    }

    public async Task<Response<GetUserListingResponseDto>> GetUserDetails()
    {
        _auditService.LogMethodAudit();
        _logger.LogInformation(message: "GetUserDetails Method Running");

        GetUserListingResponseDto res;
        var user = await _identityService.FindByIdAsync(_currentUser.UserId);
        var response = new Response<GetUserListingResponseDto>();
        // The user is first resolved through the identity service and then projected again from
        // the repository by its id, so the DTO is built by AutoMapper's query projection.
        res = await _userRepository.TableNoTracking
            .Where(x => x.Id == user.Id)
            .ProjectTo<GetUserListingResponseDto>(_mapper.ConfigurationProvider)
            .FirstOrDefaultAsync();
        response.Result = res;

        _logger.LogInformation(message: "GetUserDetails Method Executed");
        return response;
    }

    public async Task<Response<bool>> ChangePassword(PasswordResetRequestDto request)
    {
        _auditService.LogMethodAudit();
        _logger.LogInformation(message: "ChangePassword Method Running");

        var user = await _identityService.FindByIdAsync(_currentUser.UserId);

        // The old password is checked first, so a wrong one yields "Invalid Credentials" rather
        // than the identity service's own error; ChangePasswordAsync then receives both passwords.
        if (await _identityService.CheckPasswordAsync(user, request.OldPassword))
        {
            var result = await _identityService.ChangePasswordAsync(user, request.OldPassword, request.NewPassword);

            if (result.Succeeded)
            {
                _logger.LogInformation(message: "ChangePassword Method Executed Updated Successfully");
                return new Response<bool>
                {
                    IsSuccess = true,
                    Message = "Updated Successfully",
                    Result = true
                };
            }
            // A rejected change returns the first identity error's text, or a generic message.
            _logger.LogInformation(message: "ChangePassword Method Executed UnExpected Error");
            return new Response<bool>
            {
                IsSuccess = false,
                Message = result.Errors.FirstOrDefault()?.Description ?? "Failed to change password",
                Result = false
            };
        }
        _logger.LogInformation(message: "ChangePassword Method Executed Invalid Credentials");
        return new Response<bool>
        {
            IsSuccess = false,
            Message = "Invalid Credentials",
            Result = false
        };
    }

    public async Task<Response<bool>> ForgotPassword(ForgotPasswordRequestDto request)
    {
        _auditService.LogMethodAudit(new { request.Email });
        _logger.LogInformation(message: "ForgotPassword Method Running");

        // Resolves the tenant from the header or domain before the email lookup, as the other
        // anonymous flows do.
        await MockUserByDomainAsync();

        var user = await _identityService.FindByEmailAsync(request.Email);
        // An unknown email gets a generic "contact System Admin" answer, and no email is sent.
        if (user == null)
        {
            _logger.LogInformation(message: $"{nameof(ForgotPassword)} Method Executed Email address is not registered");
            return new Response<bool>
            {
                IsSuccess = false,
                Result = false,
                Message = "Please contact System Admin"
            };
        }
        bool isEmailSent=false;
        // A user who never confirmed the address gets the registration email again instead of the
        // reset email. Both carry a freshly generated reset token, and using it in ResetPassword
        // confirms the address.
        if(!user.EmailConfirmed)
        {
            isEmailSent = await _emailSender.SendUserRegistrationEmail(user.Email,user.UserName, await _identityService.GeneratePasswordResetTokenAsync(user));
        }
        else
        {
            isEmailSent = await _emailSender.SendForgotPasswordEmail(user, await _identityService.GeneratePasswordResetTokenAsync(user));
        }
        _logger.LogInformation(message: $"{nameof(ForgotPassword)} Method Executed Email Sent");
        // IsSuccess is true whenever a user was found; whether sending worked shows only in
        // Result, which holds the sender's boolean.
        return new Response<bool>
        {
            IsSuccess = true,
            Result = isEmailSent,
            Message = "Email Sent"
        };
    }

    public async Task<Response<bool>> ResetPassword(ResetPasswordRequestDto request)
    {
        _auditService.LogMethodAudit(new { request.Email });
        _logger.LogInformation(message: "ResetPassword Method Running");

        await MockUserByDomainAsync();

        // The tenant resolved just above applies before the email lookup, and an unknown email
        // gets "Un Authorized".
        var user = await _identityService.FindByEmailAsync(request.Email);
        if (user == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Result = false,
                Message = "Un Authorized"
            };
        }

        // The token arrives URL-encoded from the emailed link and is decoded before
        // ResetPasswordAsync checks it.
        var token=HttpUtility.UrlDecode(request.Token);

        var result = await _identityService.ResetPasswordAsync(user, token, request.Password);
        if (!result.Succeeded)
        {
            _logger.LogInformation(message: "ResetPassword Method Executed UnExpected Error");
            // Every identity error text is returned in Errors, under a generic message.
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Something went wrong",
                Errors = result.Errors.Select(c =>  c.Description).ToList(),
            };
        }
        // A successful reset also marks the email confirmed, so a user who sets a first password
        // from the registration email ends up confirmed.
        user.EmailConfirmed = true;
        
        // The confirmation flag is saved in a separate repository update after the reset.
        await _userRepository.Update(user);
        
        _logger.LogInformation(message: "ResetPassword Method Executed Password is changed successfully");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Password is changed successfully.",
            Result=true,
        };
    }

    /// <summary>
    /// Verifies a user's email address using the verification token
    /// </summary>
    /// <param name="request">Email and verification token</param>
    /// <returns>Response indicating success or failure</returns>
    public async Task<Response<bool>> VerifyEmail(VerifyEmailRequestDto request)
    {
        _auditService.LogMethodAudit(new { request.Email });
        _logger.LogInformation(message: "VerifyEmail Method Running");

        await MockUserByDomainAsync();

        var user = await  _identityService.FindByEmailAsync(request.Email);
        if (user == null)
        {
            _logger.LogInformation(message: $"{nameof(VerifyEmail)} Method Executed User not found");
            return new Response<bool>
            {
                IsSuccess = false,
                Result = false,
                Message = "User not found"
            };
        }

        // The decoded token is compared directly with the user's SecurityStamp rather than checked
        // by the identity service.
        var token = HttpUtility.UrlDecode(request.Token);
        
        if (user.SecurityStamp != token)
        {
            _logger.LogInformation(message: $"{nameof(VerifyEmail)} Method Executed Invalid token");
            return new Response<bool>
            {
                IsSuccess = false,
                Result = false,
                Message = "Invalid verification token"
            };
        }

        // The token is checked before the already-confirmed case, so a confirmed user with a wrong
        // token still gets the failure.
        if (user.EmailConfirmed)
        {
            _logger.LogInformation(message: $"{nameof(VerifyEmail)} Method Executed Email already verified");
            return new Response<bool>
            {
                IsSuccess = true,
                Result = true,
                Message = "Email is already verified."
            };
        }

        user.EmailConfirmed = true;
        // Only EmailConfirmed changes and the stamp stays as it is, so opening the same link again
        // reaches the "already verified" answer.
        await _userRepository.Update(user);
        
        _logger.LogInformation(message: $"{nameof(VerifyEmail)} Method Executed Email verified successfully");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Email verified successfully.",
            Result = true,
        };
    }

    /// <summary>
    /// Gets a paginated list of users with filtering and sorting support
    /// </summary>
    /// <param name="request">Request DTO containing filtering, sorting, and pagination parameters</param>
    /// <returns>Response containing paginated list of users</returns>
    public async Task<Response<ResponseListDto<GetUserListingResponseDto>>> GetUsers(GetUserListingRequestDto request)
    {
        _auditService.LogMethodAudit(request);
        _logger.LogInformation(message: "GetUsers Method Running");

        // Validate and normalize SortBy field name
        request.SortBy = request.SortBy switch
        {
            "Name" => "FirstName",
            "FullName" => "FirstName",
            "CreatedDate" => "CreatedDate",
            "CreatedAt" => "CreatedDate",
            "LastLogin" => "LastLoginAt",
            _ => request.SortBy ?? "Id"
        };

        // By now SortBy holds a User property name: "Name" and "FullName" become "FirstName",
        // "CreatedAt" becomes "CreatedDate", "LastLogin" becomes "LastLoginAt", null becomes "Id",
        // and any other value passes through unchanged. The status filters that follow are
        // case-insensitive and test stored columns: "active" needs no lock flag and a confirmed
        // email, "locked" a future LockoutEnd, "disabled" any LockoutEnabled, and "invited" an
        // unconfirmed email.
        var result = new ResponseListDto<GetUserListingResponseDto>();

        // Build query with filters
        var query = _userRepository.TableNoTracking
            .Include(c=>c.UserRoles)
            .ThenInclude(ur=>ur.Role)
            .WhereIf(request.Id.HasValue, u => u.Id == request.Id)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), u =>
                (u.FirstName != null && u.FirstName.Contains(request.Keyword)) ||
                (u.LastName != null && u.LastName.Contains(request.Keyword)) ||
                (u.Email != null && u.Email.Contains(request.Keyword)) ||
                (u.UserName != null && u.UserName.Contains(request.Keyword)))
            .WhereIf(!string.IsNullOrEmpty(request.Status) && request.Status.ToLower() == "active", u =>
                u.LockoutEnabled == false && u.EmailConfirmed == true)
            .WhereIf(!string.IsNullOrEmpty(request.Status) && request.Status.ToLower() == "locked", u =>
                u.LockoutEnabled == true && u.LockoutEnd > DateTime.UtcNow)
            .WhereIf(!string.IsNullOrEmpty(request.Status) && request.Status.ToLower() == "disabled", u =>
                u.LockoutEnabled == true)
            .WhereIf(!string.IsNullOrEmpty(request.Status) && request.Status.ToLower() == "invited", u =>
                u.EmailConfirmed == false)
            .WhereIf(!string.IsNullOrEmpty(request.Location), u =>
                u.Address != null && u.Address.Contains(request.Location))
            .WhereIf(request.CreatedFrom.HasValue, u => u.CreatedDate >= request.CreatedFrom.Value)
            .WhereIf(request.CreatedTo.HasValue, u => u.CreatedDate <= request.CreatedTo.Value)
            .AsQueryable();

        // Role filtering runs as a separate query that collects the distinct ids of users with a
        // non-deleted UserRole row for that role, then narrows the main query to those ids.
        if (request.RoleId.HasValue)
        {
            var userIdsWithRole =await _userRoleRepository.TableNoTracking
                .Where(ur => ur.RoleId==request.RoleId && !ur.IsDeleted)
                .Select(ur => ur.UserId).Distinct()
                .ToListAsync();

            query = query.Where(u => userIdsWithRole.Contains(u.Id));
        }

        // The count is taken after all filters but before sorting and paging, so it covers the
        // whole filtered set: for example, 137 matches shown 20 per page still report 137.
        var totalCount = await query.CountAsync();

        // OrderByIf receives the negation of SortOrder as its last argument; SortBy is never empty
        // here because null was mapped to "Id".
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

        // Apply pagination and projection to DTO using AutoMapper
        var items = await query
            .PageBy(request.PageNumber, request.PageSize)
            .ProjectTo<GetUserListingResponseDto>(_mapper.ConfigurationProvider)
            .ToListAsync();



        // Each item on the page gets a Status in fixed priority. An unconfirmed email gives
        // Invited even when locked; otherwise a future LockoutEnd gives Locked; otherwise
        // LockoutEnabled alone gives Disabled; otherwise Active. For example, LockoutEnabled true
        // with LockoutEnd an hour ago shows as Disabled.
        await Task.WhenAll(items.Select(async user =>
        {
            // Compute user status (always recalculate)
            if (!user.EmailConfirmed)
            {
                user.Status = "Invited";
            }
            else if (user.LockoutEnabled && user.LockoutEnd != null && user.LockoutEnd > DateTime.UtcNow)
            {
                user.Status = "Locked";
            }
            else if (user.LockoutEnabled)
            {
                user.Status = "Disabled";
            }
            else
            {
                user.Status = "Active";
            }

            // Generate SAS token for profile image if exists
            if (!string.IsNullOrEmpty(user.ProfileImage))
            {
                try
                {
                    // Profile images become signed URLs item by item, and a failure keeps the
                    // stored URL for that user only.
                    var blobName = ExtractBlobNameFromUrl(user.ProfileImage);
                    if (!string.IsNullOrEmpty(blobName))
                    {
                        user.ProfileImage = _storageService.GenerateSasToken(blobName, null);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(ex, message: $"{nameof(GetUsers)} Failed to generate SAS token for profile image for user {user.Id}: {user.ProfileImage}");
                    // Keep original URL if SAS generation fails
                }
            }
        }));

        result.Items = items;
        // Pagination info comes from the requested page number, the total count and the page size.
        result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize);

        _logger.LogInformation(message: $"{nameof(GetUsers)} Method Executed");
        return new Response<ResponseListDto<GetUserListingResponseDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
    }

    /// <summary>
    /// Gets user lookup values (the tenant's active roles and the user statuses)
    /// </summary>
    /// <returns>User lookup response containing all lookup values</returns>
    public async Task<Response<UserLookupDto>> GetUserLookupsAsync()
    {
        _auditService.LogMethodAudit();
        _logger.LogInformation(message: "GetUserLookupsAsync Method Running");

        // Lookups are scoped to the current user's tenant.
        var tenantId = _currentUser.TenantId;

        // Roles are the tenant's active, non-deleted roles sorted by name, with the name used as
        // both Code and Name. Statuses is a fixed list in the order Invited, Active, Locked,
        // Disabled, the four values SetUserStatus accepts.
        var result = new Response<UserLookupDto>
        {
            Result = new UserLookupDto
            {
                Roles = await _roleRepository.TableNoTracking
                    .Where(r => r.TenantId == tenantId && !r.IsDeleted && r.IsActive)
                    .OrderBy(r => r.Name)
                    .Select(r => new RoleLookupDto { Id = r.Id, Code = r.Name, Name = r.Name })
                    .ToListAsync(),
                Statuses = new List<string> { UserStatusConstants.Invited, UserStatusConstants.Active, UserStatusConstants.Locked, UserStatusConstants.Disabled }
            }
        };

        _logger.LogInformation(message: $"{nameof(GetUserLookupsAsync)} Method Executed");
        // The result is already built, so Task.FromResult only wraps it.
        return await Task.FromResult(result);
    }

    /// <summary>
    /// Bulk updates users
    /// </summary>
    /// <param name="request">Request containing user IDs and update values</param>
    /// <returns>Response containing success status</returns>
    public async Task<Response<bool>> BulkUpdateUsersAsync(BulkUpdateUsersRequestDto request)
    {
        _auditService.LogMethodAudit(request);
        _logger.LogInformation(message: "BulkUpdateUsersAsync Method Running");

        var tenantId = _currentUser.TenantId;

        // A null or empty id list is rejected before any query runs.
        if (request.UserIds == null || request.UserIds.Count == 0)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "At least one user ID must be provided",
                Result = false
            };
        }

        // Get users that belong to the current tenant
        var users = await _userRepository.TableNoTracking
            .Where(u => request.UserIds.Contains(u.Id) && u.TenantId == tenantId && u.IsDeleted == false)
            .ToListAsync();

        // Ids that belong to another tenant, are deleted or do not exist are dropped without
        // notice; the request fails only when none are left.
        if (users.Count == 0)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "No valid users found to update",
                Result = false
            };
        }

        // With an empty Status nothing changes, yet the method still returns true. Otherwise
        // SetUserStatus applies the status to every loaded user, and they are saved in a single
        // repository update.
        if (!string.IsNullOrEmpty(request.Status))
        {
            users.ForEach(u => SetUserStatus(u, request.Status));
            await _userRepository.Update(users);
        }

        _logger.LogInformation(message: $"{nameof(BulkUpdateUsersAsync)} Method Executed");
        return new Response<bool>
        {
            Result = true
        };
    }

    /// <summary>
    /// Exports users list in specified format
    /// </summary>
    /// <param name="request">Export request parameters</param>
    /// <returns>Response containing exported file as byte array</returns>
    public async Task<Response<byte[]>> ExportUsersAsync(ExportUsersRequestDto request)
    {
        _auditService.LogMethodAudit(request);
        _logger.LogInformation(message: "ExportUsersAsync Method Running");

        // The listing's filters, at most 50000 rows in Id order.
        var users = await GetUsers(new GetUserListingRequestDto
        {
            Keyword = request.Keyword,
            Status = request.Status,
            RoleId = request.RoleId,
            CreatedFrom = request.CreatedFrom,
            CreatedTo = request.CreatedTo,
            LastLoginFrom = request.LastLoginFrom,
            LastLoginTo = request.LastLoginTo,
            PageNumber = 1,
            PageSize = 50000
        });
        // GetUsers has already applied the filters on its first page of up to 50000 rows, computed
        // Status and signed the image URLs. Here each row is flattened, with roles joined by ", "
        // so ["Admin", "Editor"] becomes "Admin, Editor".
        var rows = users.Result!.Items
            .Select(u => new { u.Id, u.FirstName, u.LastName, u.Email, u.PhoneNumber, u.Status, Roles = string.Join(", ", u.Roles), u.CreatedDate })
            .ToList();

        // The format is trimmed and upper-cased before rendering, so " pdf " reaches the renderer
        // as "PDF"; the report definition path and dataset name are fixed.
        var result = new Response<byte[]>
        {
            Result = _reportRenderer.RenderReport("Iam/UserListing.rdlc", "UserListing", rows, request.ExportFormat.Trim().ToUpperInvariant())
        };

        _logger.LogInformation(message: $"{nameof(ExportUsersAsync)} Method Executed");
        return await Task.FromResult(result);
    }

    public async Task<Response<bool>> DeleteUser(long? userId)
    {
        _auditService.LogMethodAudit(new { userId });
        _logger.LogInformation(message: "DeleteUser Method Running");

        // Deleting yourself is refused by comparing with the current user id.
        if (userId == _currentUser.UserId)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Unable to Delete",
                Result = false
            };
        }

        var user = await _userRepository.TableNoTracking.Where(x => x.Id == userId).FirstOrDefaultAsync();

        if (user != null)
        {
            // The configured default user is protected by an exact email comparison.
            if (user.Email == _appSettings.DefaultUserEmail)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Cannot Delete System Default User",
                    Result = false
                };
            }

            // User name, email and both normalized forms get an "_isDeleted" suffix with the
            // current UTC ticks. This frees the original name and email for CreateUpdateUser's
            // duplicate check and keeps later deletions of a recreated user from colliding. Each
            // line reads the clock separately.
            user.UserName = user.UserName + $"_isDeleted{DateTime.UtcNow.Ticks}";
            user.Email = user.Email + $"_isDeleted{DateTime.UtcNow.Ticks}";
            user.NormalizedEmail = user.NormalizedEmail + $"_isDeleted{DateTime.UtcNow.Ticks}";
            user.NormalizedUserName = user.NormalizedUserName + $"_isDeleted{DateTime.UtcNow.Ticks}";

            // The renamed values are saved first, and then Delete runs on the same entity.
            await _userRepository.Update(user);
            await _userRepository.Delete(user);
        }

        // A missing user still gets a success answer, so deleting the same id twice reports
        // success both times.
        _logger.LogInformation(message: $"{nameof(DeleteUser)} Method Executed");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
    }

    public async Task<Response<RegistrationRequestDto>> GetUserDetailsByUserId(long userId)
    {
        _auditService.LogMethodAudit(new { userId });
        _logger.LogInformation(message: "GetUserDetailsByUserId Method Running");

        // UserRoles are loaded with the user so the mapping into RegistrationRequestDto, the same
        // type CreateUpdateUser takes, can draw on them.
        var user = await _userRepository.TableNoTracking.Include(c=>c.UserRoles).FirstOrDefaultAsync(x=>x.Id==userId);

        if(user==null)
        {
            return new Response<RegistrationRequestDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        var res = _mapper.Map<RegistrationRequestDto>(user);

        _logger.LogInformation(message: $"{nameof(GetUserDetailsByUserId)} Method Executed");
        return new Response<RegistrationRequestDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = res
        };
    }

    /// <summary>
    /// Sets the columns GetUsers derives the status from and logs the change; false for an unknown status.
    /// Locked is the state five failed sign-ins leave, which LoginAsync refuses.
    /// </summary>
    private bool SetUserStatus(User user, string status)
    {
        // The status is matched case-insensitively through ToLower, and each tuple assignment sets
        // several columns at once.
        switch (status.ToLower())
        {
            // Active confirms the email, lifts any lock and resets the failed count to 0.
            case "active":
                (user.EmailConfirmed, user.LockoutEnabled, user.LockoutEnd, user.AccessFailedCount) = (true, false, null, 0);
                break;
            // Locked mirrors LoginAsync's fifth failure, with a 30-minute lock and a count of 5,
            // so one failed sign-in after it expires locks the user again.
            case "locked":
                (user.LockoutEnabled, user.LockoutEnd, user.AccessFailedCount) = (true, DateTime.UtcNow.AddMinutes(30), 5);
                break;
            // Disabled sets the lock flag with no end date, which GetUsers reports as Disabled
            // because there is no future LockoutEnd.
            case "disabled":
                (user.LockoutEnabled, user.LockoutEnd) = (true, null);
                break;
            case "invited":
                // Invited only clears EmailConfirmed and leaves the lock columns alone; GetUsers
                // shows Invited first regardless.
                user.EmailConfirmed = false;
                break;
            default:
                // An unknown value changes nothing and writes no audit entry.
                return false;
        }
        // The audit entry records the user id and the status text exactly as the caller gave it.
        _auditService.LogAudit("Information", $"User '{user.UserName}' status changed to {status}", "ChangeUserStatus", "AccountService",
            properties: JsonConvert.SerializeObject(new { ResourceId = user.Id, Status = status }));
        return true;
    }

    private async Task<bool> UnLockAccount(User user)
    {
        // Clears the lock and the failed count. LoginAsync calls this with its copy after every
        // successful sign-in, and the repository update's result is passed back.
        user.LockoutEnd = null;
        user.AccessFailedCount = 0;
        user.LockoutEnabled = false;

        return await _userRepository.Update(user);
    }

    /// <summary>
    /// Extracts the blob name from a blob URL
    /// </summary>
    /// <param name="blobUrl">Full blob URL or blob name</param>
    /// <returns>Blob name extracted from URL</returns>
    private string ExtractBlobNameFromUrl(string blobUrl)
    {
        // Empty input gives an empty result; every failure path returns "", after which callers
        // keep the stored URL.
        if (string.IsNullOrEmpty(blobUrl))
        {
            return string.Empty;
        }

        try
        {
            // Remove any query parameters (SAS tokens)
            var urlWithoutQuery = blobUrl;
            if (blobUrl.Contains("?"))
            {
                // The query part is cut off, so "…/a.png?sv=x" becomes "…/a.png"; a stored URL may
                // already carry a signature.
                urlWithoutQuery = blobUrl.Substring(0, blobUrl.IndexOf("?"));
            }

            // Parse the URI
            if (!Uri.TryCreate(urlWithoutQuery, UriKind.Absolute, out var uri))
            {
                // A bare blob name is not an absolute URI, so it also yields an empty result.
                _logger.LogWarning($"{nameof(ExtractBlobNameFromUrl)} Invalid URL format: {blobUrl}");
                return string.Empty;
            }

            // Get the path and remove leading slash
            var path = uri.AbsolutePath;
            // Empty segments are removed, so leading, trailing or doubled slashes never produce
            // blank parts.
            var pathParts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);

            // At least a container and one more segment are needed.
            if (pathParts.Length < 2)
            {
                _logger.LogWarning($"{nameof(ExtractBlobNameFromUrl)} URL does not contain enough path segments: {blobUrl}");
                return string.Empty;
            }

            // Path format: {containerName}/{tenantId}/{blobName}
            // Example: /uploads/53/638997502199273230_53_profileImage.png
            // After splitting: ["uploads", "53", "638997502199273230_53_profileImage.png"]
            // pathParts[0] = containerName (e.g., "uploads")
            // pathParts[1] = tenantId (e.g., "53")
            // pathParts[2] = blobName
            
            var containerIndex = 0; // Container is at index 0
            var tenantIdIndex = 1;     // Tenant ID is at index 1
            
            // Check if second part is the current tenant ID
            var currentTenantId = _currentUser.TenantId.ToString();
            if (pathParts.Length > tenantIdIndex && pathParts[tenantIdIndex] == currentTenantId)
            {
                // Skip container and tenant ID, return the rest as blob name
                if (pathParts.Length > tenantIdIndex + 1)
                {
                    var blobNameParts = pathParts.Skip(tenantIdIndex + 1);
                    var extractedBlobName = string.Join("/", blobNameParts).TrimEnd('/');
                    
                    if (!string.IsNullOrEmpty(extractedBlobName))
                    {
                        return extractedBlobName;
                    }
                }
                else
                {
                    // URL doesn't have blob name part
                    _logger.LogWarning($"{nameof(ExtractBlobNameFromUrl)} URL missing blob name after tenant ID: {blobUrl}");
                    // A path of only a container and the tenant id, such as "/uploads/53", has no
                    // blob part and yields "".
                    return string.Empty;
                }
            }
            
            // Fallback: If pattern doesn't match, assume first part is container, rest is blob name
            if (pathParts.Length > containerIndex)
            {
                // Skip container and return the rest as blob name
                var blobNameParts = pathParts.Skip(containerIndex + 1);
                // When the second segment is not the current tenant id, only the container is
                // dropped: with tenant 7, the same URL yields "53/a/b.png".
                var fallbackBlobName = string.Join("/", blobNameParts).TrimEnd('/');
                
                if (!string.IsNullOrEmpty(fallbackBlobName))
                {
                    return fallbackBlobName;
                }
            }
            
            // Last resort: return the last segment
            var lastSegment = pathParts.LastOrDefault();
            return lastSegment?.TrimEnd('/') ?? string.Empty;
        }
        catch (Exception ex)
        {
            // Any exception is logged and turned into "".
            _logger.LogError(ex, $"{nameof(ExtractBlobNameFromUrl)} Error extracting blob name from URL: {blobUrl}");
            return string.Empty;
        }
    }

    /// <summary>
    /// Seeds the super admin user if it doesn't already exist.
    /// </summary>
    /// <param name="tenantId">The tenant ID to assign to the super admin user</param>
    /// <returns>Response indicating success or failure</returns>
    public async Task<Response<bool>> SeedSuperAdmin(long tenantId)
    {
        // Creates the default user the first time; later calls only refresh that user's names and
        // fill in a missing tenant.
        _auditService.LogMethodAudit(new { tenantId });
        _logger.LogInformation(message: "SeedSuperAdmin Method Running");
        
        var allUsers = await _userRepository.TableNoTracking.ToListAsync();
        User user = new User();

        // Check across all tenants whether the super admin already exists
        if (await GetUserByUsername(_appSettings.DefaultUserEmail) is null)
        {
            // The default email serves as both email and user name, and its normalized forms are
            // upper-cased here so GetUserByUsername's NormalizedUserName match finds the user on
            // later runs.
            user.Email = _appSettings.DefaultUserEmail;
            user.UserName = _appSettings.DefaultUserEmail;
            user.NormalizedEmail = _appSettings.DefaultUserEmail.ToUpper();
            user.NormalizedUserName = _appSettings.DefaultUserEmail.ToUpper();
            // The seeded user is created already confirmed, with the configured default password.
            user.EmailConfirmed = true;
            user.SecurityStamp = Guid.NewGuid().ToString();
            user.TenantId =tenantId;
            var password = _appSettings.DefaultPassword;
            var result = await _identityService.CreateUserAsync(user, password);

            if (!result.Succeeded)
            {
                _logger.LogError($"Failed to create super admin: {result.Errors.FirstOrDefault()?.Description}");
                return new Response<bool> { Result=false,IsSuccess=false };
            }
            
            // The current-user context switches to the new user and the given tenant before the
            // role lookup, so the calls that follow run with that user and tenant in context.
            _currentUser.SetMockUser(user.Id, tenantId);

            // The Super Admin role is looked up in this tenant by the enum's description text; if
            // it is missing, the user keeps no role and the method still succeeds.
            var role = await _identityService.GetRoleAsync(RolesEnum.SuperAdmin.DescriptionAttr(),tenantId);
            if (role != null)
            {
                await _identityService.AddToRoleAsync(user, role.Id);
            }
        }
        else
        {
            // For an existing user, the record is reloaded in the given tenant and given the
            // configured names, and TenantId is set only while it is still 0.
            user = await _identityService.FindByUserNameAsync(_appSettings.DefaultUserEmail,tenantId);
            user.FirstName = _appSettings.DefaultFirstName;
            user.LastName = _appSettings.DefaultLastName;
            if (user.TenantId == 0)
            {
                user.TenantId = tenantId;
            }
            await _identityService.UpdateUserAsync(user);
        }

        _logger.LogInformation(message: "SeedSuperAdmin Method Executed");
        return new Response<bool> { Result=true };
    }

    /// <summary>
    /// Gets user profile access information
    /// </summary>
    /// <param name="userId">User ID to get profile access for</param>
    /// <returns>Response containing user profile access</returns>
    public async Task<Response<GetUserProfileAccessResponseDto>> GetUserProfileAccessAsync(long userId)
    {
        _auditService.LogMethodAudit(new { userId });
        _logger.LogInformation(message: "GetUserProfileAccessAsync Method Running");

        var user = await _userRepository.TableNoTracking.FirstOrDefaultAsync(u => u.Id == userId);
        if (user == null)
        {
            return new Response<GetUserProfileAccessResponseDto>
            {
                IsSuccess = false,
                Message = "User not found",
                Result = null
            };
        }

        // FullName joins the names with a space and trims the result, so first name "Ann" with no
        // last name gives "Ann", and two missing names give "".
        var response = new GetUserProfileAccessResponseDto
        {
            Id = user.Id,
            FirstName = user.FirstName,
            LastName = user.LastName,
            FullName = (user.FirstName + " " + user.LastName).Trim(),
            Email = user.Email
        };

        _logger.LogInformation(message: $"{nameof(GetUserProfileAccessAsync)} Method Executed");
        return new Response<GetUserProfileAccessResponseDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = response
        };
    }

    /// <summary>
    /// Gets user activity/audit log
    /// </summary>
    /// <param name="request">Request containing userId and pagination parameters</param>
    /// <returns>Response containing list of user activities</returns>
    public async Task<Response<ResponseListDto<GetUserActivityResponseDto>>> GetUserActivityAsync(GetUserActivityRequestDto request)
    {
        _auditService.LogMethodAudit(request);
        _logger.LogInformation(message: "GetUserActivityAsync Method Running");

        // Log rows are filtered by user id only, and the count is taken before ordering and paging
        // so the pagination covers every entry.
        var query = _systemLogRepository.TableNoTracking.Where(l => l.UserId == request.UserId);
        var totalCount = await query.CountAsync();
        // Entries come newest first, with the log Message shown as Details.
        var response = new ResponseListDto<GetUserActivityResponseDto>
        {
            Items = await query
                .OrderByDescending(l => l.CreatedDate)
                .PageBy(request.PageNumber, request.PageSize)
                .Select(l => new GetUserActivityResponseDto
                {
                    Id = l.Id,
                    Action = l.Action,
                    Details = l.Message,
                    IpAddress = l.IpAddress,
                    UserAgent = l.UserAgent,
                    Timestamp = l.CreatedDate
                })
                .ToListAsync(),
            PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize)
        };

        _logger.LogInformation(message: $"{nameof(GetUserActivityAsync)} Method Executed");
        return new Response<ResponseListDto<GetUserActivityResponseDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = response
        };
    }

    /// <summary>
    /// Changes user status (Active/Disabled)
    /// </summary>
    /// <param name="request">Request containing userId and status</param>
    /// <returns>Response indicating success or failure</returns>
    public async Task<Response<bool>> ChangeUserStatusAsync(ChangeUserStatusRequestDto request)
    {
        _auditService.LogMethodAudit(request);
        _logger.LogInformation(message: "ChangeUserStatusAsync Method Running");

        // The load is limited to the current tenant, so users of other tenants answer "Not Found".
        var user = await _userRepository.TableNoTracking
            .FirstOrDefaultAsync(u => u.Id == request.UserId && u.TenantId == _currentUser.TenantId);
        if (user == null)
        {
            return new Response<bool> { IsSuccess = false, Message = "Not Found", Result = false };
        }
        // SetUserStatus both checks and applies the status, so an unknown value returns before
        // anything is saved.
        if (!SetUserStatus(user, request.Status))
        {
            return new Response<bool> { IsSuccess = false, Message = "Invalid status. Allowed values: Active, Locked, Disabled", Result = false };
        }
        // The changed columns are saved only after a recognised status has been applied.
        await _userRepository.Update(user);

        _logger.LogInformation(message: $"{nameof(ChangeUserStatusAsync)} Method Executed");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
    }

    /// <summary>
    /// Adds a comment to a user
    /// </summary>
    /// <param name="request">Request containing comment details</param>
    /// <returns>Response containing comment data</returns>
    public async Task<Response<GetUserCommentResponseDto>> AddUserCommentAsync(AddUserCommentRequestDto request)
    {
        _auditService.LogMethodAudit(request);
        _logger.LogInformation(message: "AddUserCommentAsync Method Running");

        // The comment is added only after the target user is found.
        var user = await _userRepository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == request.UserId);
        if (user == null)
        {
            return new Response<GetUserCommentResponseDto>
            {
                IsSuccess = false,
                Message = "User not found",
                Result = null
            };
        }

        // The entity returned by AddAndGetId is mapped into the response.
        var comment = await _userCommentRepository.AddAndGetId(new UserComment { UserId = request.UserId, Comment = request.Comment });

        _logger.LogInformation(message: $"{nameof(AddUserCommentAsync)} Method Executed");
        return new Response<GetUserCommentResponseDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = _mapper.Map<GetUserCommentResponseDto>(comment)
        };
    }

    /// <summary>
    /// Gets comments for a user
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <returns>Response containing list of comments</returns>
    public async Task<Response<ResponseListDto<GetUserCommentResponseDto>>> GetUserCommentsAsync(long userId)
    {
        _auditService.LogMethodAudit(new { userId });
        _logger.LogInformation(message: "GetUserCommentsAsync Method Running");

        var comments = await _userCommentRepository.TableNoTracking
            .Where(c => c.UserId == userId)
            .OrderByDescending(c => c.CreatedDate)
            .ProjectTo<GetUserCommentResponseDto>(_mapper.ConfigurationProvider)
            .ToListAsync();
        // All comments come back as one page whose size equals their number, newest first: for
        // example, 12 comments give page 1 with size 12.
        var response = new ResponseListDto<GetUserCommentResponseDto>
        {
            Items = comments,
            PaginationInfo = PaginationHelper.CreatePaginationResponse(1, comments.Count, comments.Count)
        };

        _logger.LogInformation(message: $"{nameof(GetUserCommentsAsync)} Method Executed");
        return new Response<ResponseListDto<GetUserCommentResponseDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = response
        };
    }

    /// <summary>
    /// Gets share link for a user
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <param name="readOnly">Whether share link is read-only</param>
    /// <returns>Response containing share link</returns>
    public async Task<Response<GetUserShareLinkResponseDto>> GetUserShareLinkAsync(long userId, bool readOnly = true)
    {
        _auditService.LogMethodAudit(new { userId, readOnly });
        _logger.LogInformation(message: "GetUserShareLinkAsync Method Running");

        var user = await _userRepository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == userId);
        if (user == null)
        {
            return new Response<GetUserShareLinkResponseDto>
            {
                IsSuccess = false,
                Message = "User not found",
                Result = null
            };
        }

        // 32 random bytes encode to 44 Base64 characters ending in one "="; swapping "+" and "/"
        // and dropping the padding leaves 43 characters usable in a URL.
        var shareToken = Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32))
            .Replace("+", "-")
            .Replace("/", "_")
            .Replace("=", "");
        // The expiry is seven days from now in UTC, and it is returned with the token in the
        // response.
        var expiresAt = DateTime.UtcNow.AddDays(7);

        // The URL puts the user id in the path and the token in the query, under the configured
        // APIBaseURL.
        var response = new GetUserShareLinkResponseDto
        {
            ShareToken = shareToken,
            ShareUrl = $"{_appSettings.APIBaseURL}/iam/users/{userId}/share?token={shareToken}",
            ExpiresAt = expiresAt,
            IsReadOnly = readOnly
        };

        _logger.LogInformation(message: $"{nameof(GetUserShareLinkAsync)} Method Executed");
        return new Response<GetUserShareLinkResponseDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = response
        };
    }

    /// <summary>
    /// Activates or deactivates a user account by toggling the LockoutEnabled property
    /// </summary>
    /// <param name="userId">User ID to activate/deactivate</param>
    /// <returns>Response indicating success or failure</returns>
    public async Task<Response<bool>> ActivateDeactivateUser(long userId)
    {
        _auditService.LogMethodAudit(new { userId });
        _logger.LogInformation(message: "ActivateDeactivateUser Method Running");

        // Deactivating yourself is refused before any lookup.
        if (userId == _currentUser.UserId)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "You cannot deactivate your own account",
                Result = false
            };
        }

        // Query user with tenant check using repository
        var user = await _userRepository.TableNoTracking
            .Where(x => x.Id == userId
                && x.TenantId == _currentUser.TenantId
                && x.IsDeleted == false)
            .FirstOrDefaultAsync();

        // The tenant-scoped, non-deleted read found nothing, so the user is reported as not found.
        if (user == null)
        {
            _logger.LogWarning(message: $"{nameof(ActivateDeactivateUser)} User not found for ID: {userId}");
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Prevent deactivating the system default user
        if (user.Email == _appSettings.DefaultUserEmail)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Cannot deactivate system default user",
                Result = false
            };
        }

        // Toggle: an active user is locked out until a far future date; a deactivated user is unlocked
        var isCurrentlyActive = user.LockoutEnabled == false;
        
        // Get the actual User entity for update
        var userToUpdate = await _identityService.FindByIdAsync(userId);
        // The read above is untracked, so the user is loaded again through the identity service
        // for UpdateUserAsync. "Active" here means LockoutEnabled is false, so a locked or
        // disabled user counts as inactive and the toggle activates them.
        if (userToUpdate == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        if (isCurrentlyActive)
        {
            // Deactivate: Set LockoutEnabled = true and LockoutEnd = far future date
            userToUpdate.LockoutEnabled = true;
            // A LockoutEnd 100 years ahead keeps LoginAsync's lock check refusing, since that
            // check needs LockoutEnabled and a future LockoutEnd; GetUsers shows such a user as
            // Locked.
            userToUpdate.LockoutEnd = DateTime.UtcNow.AddYears(100); // Far future date to prevent login
        }
        else
        {
            // Activate: Set LockoutEnabled = false and clear LockoutEnd
            userToUpdate.LockoutEnabled = false;
            userToUpdate.LockoutEnd = null;
            // Activation also resets the failed count, so the next failed sign-in starts again
            // from 1.
            userToUpdate.AccessFailedCount = 0; // Reset failed attempts
        }

        // The identity service's result decides the answer, and its first error text is returned
        // on failure.
        var result = await _identityService.UpdateUserAsync(userToUpdate);
        if (!result.Succeeded)
        {
            _logger.LogWarning(message: $"{nameof(ActivateDeactivateUser)} Failed to update user: {result.Errors.FirstOrDefault()?.Description}");
            return new Response<bool>
            {
                IsSuccess = false,
                Message = result.Errors.FirstOrDefault()?.Description ?? "Failed to update user status",
                Result = false
            };
        }

        // The message is the single word Deactivated or Activated.
        var action = isCurrentlyActive ? "Deactivated" : "Activated";

        _logger.LogInformation(message: $"{nameof(ActivateDeactivateUser)} {ApplicationConstants.METHOD_EXECUTED} User {userId} {action}");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = action,
            Result = true
        };
    }

    /// <summary>
    /// Assigns a role to a user
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <param name="roleId">Role ID</param>
    /// <returns>Response indicating success or failure</returns>
    public async Task<Response<bool>> AssignRoleToUserAsync(long userId, long roleId)
    {
        _auditService.LogMethodAudit(new { userId, roleId });
        _logger.LogInformation(message: $"{nameof(AssignRoleToUserAsync)} Method Running for userId: {userId}, roleId: {roleId}");

        // The user must exist before the identity service is asked to add the role by id.
        var user = await _identityService.FindByIdAsync(userId);

        if (user == null)
        {
            _logger.LogWarning(message: $"{nameof(AssignRoleToUserAsync)} User not found: {userId}");
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        var result = await _identityService.AddToRoleAsync(user, roleId);

        if (!result.Succeeded)
        {
            // Only the first identity error's text is logged and returned.
            var errorMessage = result.Errors.FirstOrDefault()?.Description ?? "Failed to assign role to user";
            _logger.LogWarning(message: $"{nameof(AssignRoleToUserAsync)} Failed: {errorMessage}");
            return new Response<bool>
            {
                IsSuccess = false,
                Message = errorMessage,
                Result = false
            };
        }

        _logger.LogInformation(message: $"{nameof(AssignRoleToUserAsync)} {ApplicationConstants.METHOD_EXECUTED} Role {roleId} assigned to user {userId}");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Role assigned to user successfully",
            Result = true
        };
    }

    /// <summary>
    /// Removes a role from a user
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <param name="roleId">Role ID</param>
    /// <returns>Response indicating success or failure</returns>
    public async Task<Response<bool>> RemoveRoleFromUserAsync(long userId, long roleId)
    {
        _auditService.LogMethodAudit(new { userId, roleId });
        _logger.LogInformation(message: $"{nameof(RemoveRoleFromUserAsync)} Method Running for userId: {userId}, roleId: {roleId}");

        // The user must exist before the identity service is asked to remove the role by id.
        var user = await _identityService.FindByIdAsync(userId);

        if (user == null)
        {
            _logger.LogWarning(message: $"{nameof(RemoveRoleFromUserAsync)} User not found: {userId}");
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        var result = await _identityService.RemoveFromRoleAsync(user, roleId);

        if (!result.Succeeded)
        {
            // Only the first identity error's text is logged and returned.
            var errorMessage = result.Errors.FirstOrDefault()?.Description ?? "Failed to remove role from user";
            _logger.LogWarning(message: $"{nameof(RemoveRoleFromUserAsync)} Failed: {errorMessage}");
            return new Response<bool>
            {
                IsSuccess = false,
                Message = errorMessage,
                Result = false
            };
        }

        _logger.LogInformation(message: $"{nameof(RemoveRoleFromUserAsync)} {ApplicationConstants.METHOD_EXECUTED} Role {roleId} removed from user {userId}");
        return new Response<bool>
        {
            IsSuccess = true,
            Message = "Role removed from user successfully",
            Result = true
        };
    }

    /// <summary>
    /// Gets all roles assigned to a user
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <returns>Response containing list of user roles</returns>
    public async Task<Response<List<RoleLookupDto>>> GetUserRolesByUserIdAsync(long userId)
    {
        _auditService.LogMethodAudit(new { userId });
        _logger.LogInformation(message: $"{nameof(GetUserRolesByUserIdAsync)} Method Running for userId: {userId}");

        var user = await _identityService.FindByIdAsync(userId);

        if (user == null)
        {
            _logger.LogWarning(message: $"{nameof(GetUserRolesByUserIdAsync)} User not found: {userId}");
            // An unknown user gets an empty list rather than null.
            return new Response<List<RoleLookupDto>>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = new List<RoleLookupDto>()
            };
        }

        // Get user roles from UserRole repository with tenant check
        var tenantId = _currentUser.TenantId;
        // Roles come from the current tenant's non-deleted UserRole rows whose role exists, is
        // active and is not deleted, sorted by name. A user found by id whose roles are all in
        // another tenant therefore gets an empty list.
        var userRoles = await _userRoleRepository.TableNoTracking
            .Where(ur => ur.UserId == userId && ur.TenantId == tenantId && !ur.IsDeleted)
            .Include(ur => ur.Role)
            .Where(ur => ur.Role != null && !ur.Role.IsDeleted && ur.Role.IsActive)
            .Select(ur => new RoleLookupDto
            {
                Id = ur.Role.Id,
                Code = ur.Role.Name ?? string.Empty,
                Name = ur.Role.Name ?? string.Empty
            })
            .OrderBy(r => r.Name)
            .ToListAsync();

        _logger.LogInformation(message: $"{nameof(GetUserRolesByUserIdAsync)} {ApplicationConstants.METHOD_EXECUTED} Found {userRoles.Count} roles for user {userId}");
        return new Response<List<RoleLookupDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = userRoles
        };
    }

    /// <summary>
    /// Extracts host (domain) from Origin or Referer header (strictest method).
    /// </summary>
    private static string? GetRequestHostFromOriginOrReferer(HttpRequest request)
    {
        var origin = request.Headers.Origin.FirstOrDefault();
        if (!string.IsNullOrEmpty(origin) && Uri.TryCreate(origin, UriKind.Absolute, out var originUri) && originUri.HostNameType == UriHostNameType.Dns)
        {
            return originUri.Host;
        }
        var referer = request.Headers.Referer.FirstOrDefault();
        if (!string.IsNullOrEmpty(referer) && Uri.TryCreate(referer, UriKind.Absolute, out var refererUri) && refererUri.HostNameType == UriHostNameType.Dns)
        {
            return refererUri.Host;
        }
        // null tells the caller to fall back to the request's Host.
        return null;
    }

    /// <summary>
    /// Mocks the current user by looking up the tenant from the encrypted tid header,
    /// or else by the requesting domain (Origin/Referer, falling back to Host).
    /// </summary>
    private async Task<bool> MockUserByDomainAsync()
    {
        // The whole body is inside a try, so any failure logs and returns false, and the tenant
        // stays as it was.
        try
        {
            // Outside an HTTP request the header check is skipped, and the null check below
            // returns false.
            var request = _httpContextAccessor.HttpContext?.Request;
            
            // Some tenants are reached from a different domain.
            // Handle those explicitly here to match the target tenant.
            if (request?.Headers["tid"].FirstOrDefault() is { Length: > 0 } tenantCodeHeader)
            {
                try
                {
                    // The header is decrypted into a tenant code with a fixed key. An empty
                    // result, or a code matching no non-deleted tenant, falls through to the
                    // domain lookup.
                    var tenantCode = Cryptography.Decrypt(tenantCodeHeader, "<TENANT_CODE_KEY>");
                    if (!string.IsNullOrEmpty(tenantCode))
                    {
                        var tidTenant = (await _tenantRepository.TableNoTracking
                            .Where(t => t.TenantCode == tenantCode && !t.IsDeleted)
                            .ToListAsync())
                            .FirstOrDefault();
                        if (tidTenant is not null)
                        {
                            // Only the tenant changes; the current UserId is kept.
                            _currentUser.SetMockUser(_currentUser.UserId, tidTenant.Id);
                            _logger.LogInformation(message: $"{nameof(MockUserByDomainAsync)} Successfully mocked user for tenant: {tidTenant.Id} (tid header)");
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A decryption error is logged as a warning, and the domain path still runs.
                    _logger.LogWarning(ex, message: $"{nameof(MockUserByDomainAsync)} Failed to decrypt tid header, falling back to domain");
                }
            }

            // Use the requesting page's domain (Origin/Referer), falling back to Host.
            if (request is null)
            {
                _logger.LogWarning($"{nameof(MockUserByDomainAsync)} Unable to get domain from request");
                return false;
            }
            // The Origin or Referer host wins, and otherwise the request's Host is used without
            // its port.
            var domain = GetRequestHostFromOriginOrReferer(request) ?? request.Host.Host;
            if (string.IsNullOrEmpty(domain))
            {
                _logger.LogWarning($"{nameof(MockUserByDomainAsync)} Unable to get domain from request");
                return false;
            }

            // For Azure Web Apps, reduce the domain to its last 2 parts; other domains are used as-is
            if (domain.Contains('.'))
            {
                // Only names ending in ".azurewebsites.net", or names of exactly two parts, are
                // rewritten to their last two parts. "app.azurewebsites.net" becomes
                // "azurewebsites.net", "example.com" stays "example.com", and "portal.example.com"
                // is left as it is.
                var domainParts = domain.Split('.');
                if (domainParts.Length >= 2)
                {
                    if (domain.EndsWith(".azurewebsites.net", StringComparison.OrdinalIgnoreCase) || domainParts.Length == 2)
                    {
                        domain = string.Join(".", domainParts.Skip(domainParts.Length - 2));
                    }
                }
            }

            // Log tenant lookup
            var mockUserLogMessage = $"{nameof(MockUserByDomainAsync)}: {domain}";
            var mockUserAdditionalInfo = JsonConvert.SerializeObject(new
            {
                Method = "Authentication",
                Result = nameof(MockUserByDomainAsync),
                UserName = "",
                Email = "",
                FailureReason = mockUserLogMessage,
                Timestamp = DateTime.UtcNow
            });
            // Every domain lookup writes an audit entry with no user or tenant, before the tenant
            // is known.
            _auditService.LogAudit("Information", mockUserLogMessage, nameof(MockUserByDomainAsync), "AccountService", null, null, mockUserAdditionalInfo);

            // The domain is passed as a separate argument for the {0} placeholder rather than
            // joined into the SQL text, and PrimaryDomain must equal it exactly.
            var sql = "SELECT * FROM [Ten].[Tenant] WHERE [PrimaryDomain] = {0} AND [IsDeleted] = 0";
            var tenants = await _tenantRepository.ExecuteSqlQuery<Tenant>(sql, domain);

            if (tenants == null || tenants.Count == 0)
            {
                _logger.LogWarning($"{nameof(MockUserByDomainAsync)} Tenant not found for domain: {domain}");
                return false;
            }

            // If several tenants share the domain, the first row returned is used.
            var tenant = tenants.FirstOrDefault();
            if (tenant is null)
            {
                _logger.LogWarning($"{nameof(MockUserByDomainAsync)} Tenant is null for domain: {domain}");
                return false;
            }
            // Only the tenant changes; the current UserId is kept.
            _currentUser.SetMockUser(_currentUser.UserId, tenant.Id);

            _logger.LogInformation(message: $"{nameof(MockUserByDomainAsync)} Successfully mocked user for tenant: {tenant.Id} (domain: {domain})");
            return true;
        }
        catch (Exception ex)
        {
            // Callers discard the result, so they go on with whatever tenant the context held
            // before.
            _logger.LogError(ex, message: $"{nameof(MockUserByDomainAsync)} Error occurred while mocking user by domain");
            return false;
        }
    }
}
