/*
 * Manages dealer records for the current tenant. It creates a dealer together with a login user
 * that holds the dealer role, reads one dealer or a filtered, paged list with linked users,
 * renders a listing report, updates a dealer with an optional image replacement, and deletes a
 * dealer with its user links and those users' plot allocations. Not-found and validation failures
 * come back as a Response with IsSuccess false rather than as exceptions. Create and update both
 * accept images only after the same extension and 5 MB checks, and store them under a name built
 * from UTC ticks and the current user id.
 */
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Dealers.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Enums;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Esm.Services.Dealers;

/// <summary>
/// The primary constructor parameters are copied into the readonly fields below, and the methods
/// use only those fields.
/// </summary>
public class DealerService(
    IRepository<Dealer> dealerRepository,
    IRepository<DealerUser> dealerUserRepository,
    IRepository<PlotFileUserAllocation> allocationRepository,
    ILogger<DealerService> logger,
    IMapper mapper,
    IReportRenderer reportRenderer,
    IIdentityService identityService,
    ICurrentUserService currentUserService,
    IStorageService storageService
    ) : IDealerService
{
    private readonly IRepository<Dealer> _dealerRepository = dealerRepository;
    private readonly IRepository<DealerUser> _dealerUserRepository = dealerUserRepository;
    private readonly IRepository<PlotFileUserAllocation> _allocationRepository = allocationRepository;
    private readonly ILogger<DealerService> _logger = logger;
    private readonly IMapper _mapper = mapper;
    private readonly IReportRenderer _reportRenderer = reportRenderer;
    private readonly IIdentityService _identityService = identityService;
    private readonly ICurrentUserService _currentUserService = currentUserService;
    private readonly IStorageService _storageService = storageService;

    public async Task<Response<CreateDealerResDto>> CreateDealerAsync(CreateDealerReqDto request)
    {
        _logger.LogInformation("CreateDealerAsync Method Running");

        var tenantId = _currentUserService.TenantId;
        var existingUser = await _identityService.FindByEmailAsync(request.UserEmail.Trim(), tenantId);
        if (existingUser != null)
        {
            return new Response<CreateDealerResDto>
            {
                IsSuccess = false,
                Message = "A user with this email already exists. Please use a different email.",
                Result = null
            };
        }

        // The role is found by the description text of RolesEnum.Dealer in this tenant, and a
        // missing role stops the method before any upload or user creation.
        var dealerRole = await _identityService.GetRoleAsync(EnumHelper.DescriptionAttr(RolesEnum.Dealer), tenantId);
        if (dealerRole == null)
        {
            return new Response<CreateDealerResDto>
            {
                IsSuccess = false,
                Message = "Dealer role is not configured. Please contact administrator.",
                Result = null
            };
        }

        string? imageUrl = null;
        // A null or zero-length file is skipped, so imageUrl stays null and the dealer is stored
        // without an image.
        if (request.ImageUrl != null && request.ImageUrl.Length > 0)
        {
            var uploadResult = await UploadDealerImageAsync(request.ImageUrl);
            // ErrorResponse is set for a bad extension, an oversized file, an empty returned URL
            // or an upload exception, and it is already typed for this method, so it is returned
            // as is.
            if (uploadResult.ErrorResponse != null)
                return uploadResult.ErrorResponse;
            imageUrl = uploadResult.ImageUrl;
        }

        var user = new User
        {
            UserName = request.UserEmail.Trim(),
            Email = request.UserEmail.Trim(),
            FirstName = request.UserFirstName,
            LastName = request.UserLastName ?? string.Empty,
            PhoneNumber = request.UserPhoneNumber,
            TenantId = tenantId
        };
        // The image is checked and uploaded before the identity user is created, so a refused
        // image leaves no user behind and a retry with the same email is not a duplicate.
        var identityResult = await _identityService.CreateUserAsync(user, request.UserPassword);
        // Only the first identity error's description is shown, and the generic text is used when
        // the error list is empty.
        if (!identityResult.Succeeded)
        {
            return new Response<CreateDealerResDto>
            {
                IsSuccess = false,
                Message = identityResult.Errors.FirstOrDefault()?.Description ?? "Failed to create user.",
                Result = null
            };
        }

        // A failed role assignment is only logged: the dealer and its link are still created and
        // success is returned, so the user can exist without the dealer role.
        var addRoleResult = await _identityService.AddToRoleAsync(user, dealerRole.Id);
        if (!addRoleResult.Succeeded)
        {
            _logger.LogWarning($"{nameof(CreateDealerAsync)} User created but failed to assign Dealer role: {user.Id}");
        }

        // request.ImageUrl is the uploaded file, not a URL, so the mapped dealer's ImageUrl is
        // replaced by the stored URL, or null when no file was sent.
        var dealer = _mapper.Map<Dealer>(request);
        dealer.ImageUrl = imageUrl;
        // The dealer is added before the link is built because the link reads dealer.Id.
        await _dealerRepository.Add(dealer);

        // Link dealer to the created user
        var dealerUser = new DealerUser
        {
            DealerId = dealer.Id,
            UserId = user.Id,
            IsActive = true,
            TenantId = tenantId
        };
        await _dealerUserRepository.Add(dealerUser);
        _logger.LogInformation($"{nameof(CreateDealerAsync)} {ApplicationConstants.METHOD_EXECUTED} - Dealer created with ID: {dealer.Id}");

        var result = _mapper.Map<CreateDealerResDto>(dealer);

        var apiResponse = new Response<CreateDealerResDto>
        {
            IsSuccess = true,
            Message = "Created Successfully",
            Result = result
        };
        return apiResponse;
    }

    public async Task<Response<GetDealerResDto>> GetDealerByIdAsync(long id)
    {
        _logger.LogInformation("GetDealerByIdAsync Method Running");

        // Read without tracking, loading each link and the identity user behind it.
        var dealer = await _dealerRepository.TableNoTracking
            .Include(d => d.Users!)
            .ThenInclude(du => du.User)
            .FirstOrDefaultAsync(d => d.Id == id);

        if (dealer == null)
        {
            return new Response<GetDealerResDto>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = null
            };
        }

        var result = _mapper.Map<GetDealerResDto>(dealer);
        // Links whose User did not load are dropped, a null UserId becomes 0, and a null Users
        // collection gives an empty list.
        result.Users = (dealer.Users ?? new List<DealerUser>())
            .Where(du => du.User != null)
            .Select(du => new DealerUserItemDto
            {
                DealerUserId = du.Id,
                UserId = du.UserId ?? 0,
                Email = du.User!.Email,
                FirstName = du.User.FirstName,
                LastName = du.User.LastName,
                PhoneNumber = du.User.PhoneNumber,
                IsActive = du.IsActive
            })
            .ToList();

        var response = new Response<GetDealerResDto>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = result
        };
        return response;
    }

    public async Task<Response<ResponseListDto<GetDealerListResDto>>> GetDealersAsync(GetDealerListReqDto request)
    {
        _logger.LogInformation("GetDealersAsync Method Running");

        var response = new ResponseListDto<GetDealerListResDto>();

        // Map frontend property names to DTO property names
        request.SortBy = request.SortBy switch
        {
            "FirstName" => "FirstName",
            "LastName" => "LastName",
            "CreatedDate" => "CreatedDate",
            "CreatedAt" => "CreatedDate",
            "IsActive" => "IsActive",
            _ => request.SortBy ?? "Id"
        };

        // By now SortBy maps "CreatedAt" to "CreatedDate", passes unknown names through and turns
        // null into "Id". Each WhereIf filter applies only when its value is given. The keyword
        // matches any substring of first, middle or last name, so "an" matches "Dana". Both date
        // bounds are inclusive.
        var query = _dealerRepository.TableNoTracking
            .Include(d => d.Users!)
            .ThenInclude(du => du.User)
            .WhereIf(request.Id.HasValue, d => d.Id == request.Id!.Value)
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), d =>
                (d.FirstName != null && d.FirstName.Contains(request.Keyword!)) ||
                (d.LastName != null && d.LastName.Contains(request.Keyword!)) ||
                (d.MiddleName != null && d.MiddleName.Contains(request.Keyword!)))
            .WhereIf(request.IsActive.HasValue, d => d.IsActive == request.IsActive!.Value)
            .WhereIf(request.CreatedFrom.HasValue, d => d.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo.HasValue, d => d.CreatedDate <= request.CreatedTo!.Value);

        // Counting happens before sorting and paging, so the total covers every filtered dealer,
        // not just the returned page.
        var totalCount = await query.CountAsync();

        // An empty-string SortBy survives the switch unchanged (only null becomes "Id"), so here
        // no ordering is applied. The last argument is true only when SortOrder is exactly false,
        // and null or true both give false.
        query = query.OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, request.SortOrder == false);

        // Only the requested page is loaded. The DTOs below are built in memory from it, with
        // users mapped the same way as in GetDealerByIdAsync.
        var data = await query.PageBy(request.PageNumber, request.PageSize).ToListAsync();
        var records = data.Select(d => new GetDealerListResDto
        {
            Id = d.Id,
            FirstName = d.FirstName,
            MiddleName = d.MiddleName,
            LastName = d.LastName,
            IsActive = d.IsActive,
            CommissionRate = d.CommissionRate,
            CommissionConfiguration = d.CommissionConfiguration,
            Status = d.Status,
            ImageUrl = d.ImageUrl,
            CreatedDate = d.CreatedDate,
            CreatedBy = d.CreatedBy,
            ModifiedDate = d.ModifiedDate,
            ModifiedBy = d.ModifiedBy,
            Users = (d.Users ?? new List<DealerUser>())
                .Where(du => du.User != null)
                .Select(du => new DealerUserItemDto
                {
                    DealerUserId = du.Id,
                    UserId = du.UserId ?? 0,
                    Email = du.User!.Email,
                    FirstName = du.User.FirstName,
                    LastName = du.User.LastName,
                    PhoneNumber = du.User.PhoneNumber,
                    IsActive = du.IsActive
                })
                .ToList()
        }).ToList();

        response.Items = records;
        // Pagination uses the request's page number and size with the count taken before paging.
        response.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "");

        _logger.LogInformation("GetDealersAsync Method Executed");

        var apiResponse = new Response<ResponseListDto<GetDealerListResDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = response
        };
        return apiResponse;
    }

    public async Task<Response<byte[]>> DownloadDealerReportAsync(DealerReportRequestDto request)
    {
        _logger.LogInformation("DownloadDealerReportAsync Method Running");

        // Uses the same filters as the list except Id, with no paging. Rows are ordered by last
        // name and then first name, and only the four report columns are projected.
        var dealers = await _dealerRepository.TableNoTracking
            .WhereIf(!string.IsNullOrEmpty(request.Keyword), d =>
                (d.FirstName != null && d.FirstName.Contains(request.Keyword!)) ||
                (d.LastName != null && d.LastName.Contains(request.Keyword!)) ||
                (d.MiddleName != null && d.MiddleName.Contains(request.Keyword!)))
            .WhereIf(request.IsActive.HasValue, d => d.IsActive == request.IsActive!.Value)
            .WhereIf(request.CreatedFrom.HasValue, d => d.CreatedDate >= request.CreatedFrom!.Value)
            .WhereIf(request.CreatedTo.HasValue, d => d.CreatedDate <= request.CreatedTo!.Value)
            .OrderBy(d => d.LastName)
            .ThenBy(d => d.FirstName)
            .Select(d => new DealerListingReportItemDto
            {
                FirstName = d.FirstName,
                MiddleName = d.MiddleName,
                LastName = d.LastName,
                IsActive = d.IsActive
            })
            .ToListAsync();

        // A null Format becomes "pdf", and the value is then trimmed and upper-cased, so " pdf "
        // reaches the renderer as "PDF".
        var format = (request.Format ?? "pdf").Trim().ToUpperInvariant();
        // The renderer's bytes are returned as the result, and IsSuccess is true whenever
        // rendering returns.
        var fileBytes = _reportRenderer.RenderReport(
            reportFileName: "Esm/DealerListing.rdlc",
            dataSourceName: "DealerListing",
            data: dealers,
            format: format,
            dataTableName: null);

        _logger.LogInformation("DownloadDealerReportAsync Method Executed");

        var response = new Response<byte[]>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = fileBytes
        };
        return response;
    }

    public async Task<Response<bool>> UpdateDealerAsync(long id, UpdateDealerReqDto request)
    {
        _logger.LogInformation("UpdateDealerAsync Method Running");

        // Loaded without tracking. The changes below are applied to this instance, which is then
        // passed to Update.
        var existingDealer = await _dealerRepository.TableNoTracking.FirstOrDefaultAsync(d => d.Id == id);
        if (existingDealer == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // The image checks are written out again here because the errors must be Response<bool>
        // rather than the create-typed response.
        if (request.ImageUrl != null && request.ImageUrl.Length > 0)
        {
            var allowedExtensions = new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
            var fileExtension = Path.GetExtension(request.ImageUrl.FileName)?.ToLowerInvariant();
            if (string.IsNullOrEmpty(fileExtension) || !allowedExtensions.Contains(fileExtension))
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Invalid file type. Only image files are allowed.",
                    Result = false
                };
            }
            // 5 * 1024 * 1024 is 5,242,880 bytes, and a file of exactly that size passes because
            // the check is strictly greater than.
            const long maxFileSize = 5 * 1024 * 1024; // 5MB
            if (request.ImageUrl.Length > maxFileSize)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "File size exceeds the maximum allowed size of 5MB.",
                    Result = false
                };
            }

            // Gives names like "<ticks>_<userId>_dealerImage.png". The extension is already
            // lower-cased, so "Photo.PNG" is stored with ".png".
            var fileName = $"{DateTime.UtcNow.Ticks}_{_currentUserService.UserId}_dealerImage{fileExtension}";
            var imageUrl = await _storageService.UploadFileAsync(request.ImageUrl, fileName);
            // When the upload returns an empty URL, the old image is kept, no error is returned
            // and the rest of the update still runs.
            if (!string.IsNullOrEmpty(imageUrl))
            {
                if (!string.IsNullOrEmpty(existingDealer.ImageUrl))
                {
                    // The old image is deleted only after the new one is stored, and a failed
                    // delete is logged so it does not block the update.
                    try
                    {
                        await _storageService.DeleteDocument(existingDealer.ImageUrl);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogWarning(ex, "Failed to delete old dealer image: {Url}", existingDealer.ImageUrl);
                    }
                }
                existingDealer.ImageUrl = imageUrl;
            }
        }

        // Request values are copied onto the loaded dealer, which already holds the new image URL,
        // and then saved.
        _mapper.Map(request, existingDealer);
        await _dealerRepository.Update(existingDealer);

        _logger.LogInformation("UpdateDealerAsync Method Executed");

        var apiResponse = new Response<bool>
        {
            IsSuccess = true,
            Message = "Updated Successfully",
            Result = true
        };
        return apiResponse;
    }

    public async Task<Response<bool>> DeleteDealerAsync(long id)
    {
        _logger.LogInformation("DeleteDealerAsync Method Running");

        // Only the link rows are loaded here, not the identity users, because just their UserId
        // values are needed.
        var dealer = await _dealerRepository.TableNoTracking
            .Include(d => d.Users!)
            .FirstOrDefaultAsync(d => d.Id == id);
        if (dealer == null)
        {
            return new Response<bool>
            {
                IsSuccess = false,
                Message = "Not Found",
                Result = false
            };
        }

        // Delete plot allocations for dealer's users
        var userIds = (dealer.Users ?? new List<DealerUser>())
            .Where(u => u.UserId.HasValue)
            .Select(u => u.UserId!.Value)
            .ToList();

        // Only links with a UserId count. With none, the allocation query is skipped.
        if (userIds.Count > 0)
        {
            // Allocations are matched by user id alone, so every allocation of these users is
            // removed, whatever it belongs to.
            var allocations = await _allocationRepository.TableNoTracking
                .Where(a => userIds.Contains(a.UserId))
                .ToListAsync();
            if (allocations.Count > 0)
            {
                await _allocationRepository.Delete(allocations);
            }
        }

        // Links are queried again by DealerId, and they are removed after the allocations and
        // before the dealer, so children go first. The identity users themselves are not deleted.
        var dealerUsers = await _dealerUserRepository.TableNoTracking
            .Where(du => du.DealerId == id)
            .ToListAsync();
        if (dealerUsers.Count > 0)
        {
            await _dealerUserRepository.Delete(dealerUsers);
        }

        await _dealerRepository.Delete(dealer);

        _logger.LogInformation($"{nameof(DeleteDealerAsync)} {ApplicationConstants.METHOD_EXECUTED}");

        var apiResponse = new Response<bool>
        {
            IsSuccess = true,
            Message = "Deleted Successfully",
            Result = true
        };
        return apiResponse;
    }

    /// <summary>
    /// Returns a result with ImageUrl on success or ErrorResponse on failure. Both stay null for a
    /// null or empty file. The response type parameter lets CreateDealerAsync return ErrorResponse
    /// directly.
    /// </summary>
    private async Task<ImageUploadResult<CreateDealerResDto>> UploadDealerImageAsync(IFormFile imageFile)
    {
        var result = new ImageUploadResult<CreateDealerResDto>();
        if (imageFile == null || imageFile.Length == 0)
        {
            return result;
        }

        var allowedExtensions = new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };
        // GetExtension gives an empty string for a name without an extension, so "photo" is
        // rejected, while "photo.JPG" becomes ".jpg" and is accepted.
        var fileExtension = Path.GetExtension(imageFile.FileName)?.ToLowerInvariant();
        if (string.IsNullOrEmpty(fileExtension) || !allowedExtensions.Contains(fileExtension))
        {
            result.ErrorResponse = new Response<CreateDealerResDto>
            {
                IsSuccess = false,
                Message = "Invalid file type. Only image files are allowed.",
                Result = null
            };
            return result;
        }

        const long maxFileSize = 5 * 1024 * 1024; // 5MB
        if (imageFile.Length > maxFileSize)
        {
            result.ErrorResponse = new Response<CreateDealerResDto>
            {
                IsSuccess = false,
                Message = "File size exceeds the maximum allowed size of 5MB.",
                Result = null
            };
            return result;
        }

        // Upload exceptions are caught and logged here, and the method returns an error response
        // instead of throwing.
        try
        {
            var fileName = $"{DateTime.UtcNow.Ticks}_{_currentUserService.UserId}_dealerImage{fileExtension}";
            result.ImageUrl = await _storageService.UploadFileAsync(imageFile, fileName);
            // An empty URL from storage is treated as a failed upload even when no exception was
            // thrown.
            if (string.IsNullOrEmpty(result.ImageUrl))
            {
                result.ErrorResponse = new Response<CreateDealerResDto>
                {
                    IsSuccess = false,
                    Message = "Failed to upload dealer image.",
                    Result = null
                };
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "{Method} Error uploading dealer image", nameof(UploadDealerImageAsync));
            result.ErrorResponse = new Response<CreateDealerResDto>
            {
                IsSuccess = false,
                Message = "An error occurred while uploading the dealer image.",
                Result = null
            };
        }

        return result;
    }
}
