/*
 * Creates, reads, lists, updates and deletes leads through a generic repository, with AutoMapper
 * converting between the request DTOs and the Lead entity. Create and update first push any
 * uploaded profile image to the storage service, and they stop with the upload's error response
 * before the database is touched; the entity keeps only the path that the storage call returned.
 * Both writes clear the assigned user id when it is 0 or names no existing user, so an invalid
 * assignment never aborts the save. Reads join the assigned user to build a display name and swap
 * the stored image path for a signed URL. Every result is wrapped in Response<T>, and a missing
 * lead yields a failed "Not Found" response rather than an exception.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Leads.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Crm.Services.Leads
{
    public class LeadService : ILeadService
    {
        private readonly IRepository<Lead> _leadRepository;
        /// <summary>
        /// Used only to check that an assigned user id exists.
        /// </summary>
        private readonly IRepository<Domain.Iam.Entities.User> _userRepository;
        /// <summary>
        /// Supplies the user id that is embedded in uploaded image file names.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;
        private readonly ILogger<LeadService> _logger;
        private readonly IMapper _mapper;
        /// <summary>
        /// Uploads and deletes profile images and signs stored image paths for reading.
        /// </summary>
        private readonly IStorageService _storageService;

        public LeadService(
            IRepository<Lead> leadRepository,
            IRepository<Domain.Iam.Entities.User> userRepository,
            ICurrentUserService currentUserService,
            ILogger<LeadService> logger,
            IMapper mapper,
            IStorageService storageService)
        {
            _leadRepository = leadRepository;
            _userRepository = userRepository;
            _currentUserService = currentUserService;
            _logger = logger;
            _mapper = mapper;
            _storageService = storageService;
        }

        public async Task<Response<CreateLeadResDto>> CreateLeadAsync(CreateLeadReqDto request)
        {
            _logger.LogInformation($"{nameof(CreateLeadAsync)} Method Running");

            // The upload runs before mapping and saving, so a failed upload returns its error
            // response and no lead is created.
            var imageUploadResult = await UploadLeadProfileImageAsync(request.ProfileImageUrl);
            if (imageUploadResult.ErrorResponse != null)
            {
                return imageUploadResult.ErrorResponse;
            }

            // ProfileImageUrl is set just below from the upload result; with no file, it keeps
            // whatever the mapping produced.
            var lead = _mapper.Map<Lead>(request);

            // Assign uploaded image URL if available
            if (!string.IsNullOrEmpty(imageUploadResult.ImageUrl))
            {
                lead.ProfileImageUrl = imageUploadResult.ImageUrl;
            }

            // A value of 0 means no assignment, and a nonzero id that no user has is also dropped;
            // for example, AssignedToUserId 99 with no user 99 saves the lead unassigned.
            if (lead.AssignedToUserId == null || lead.AssignedToUserId == 0)
            {
                lead.AssignedToUserId = null;
            }
            else if (!await _userRepository.TableNoTracking.AnyAsync(u => u.Id == lead.AssignedToUserId.Value))
            {
                lead.AssignedToUserId = null;
            }

            await _leadRepository.Add(lead);

            _logger.LogInformation($"{nameof(CreateLeadAsync)} {ApplicationConstants.METHOD_EXECUTED} - Lead created with ID: {lead.Id}");
            return new Response<CreateLeadResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateLeadResDto>(lead)
            };
        }

        /// <summary>
        /// Uploads lead profile image and returns the relative path.
        /// </summary>
        private async Task<ImageUploadResult<CreateLeadResDto>> UploadLeadProfileImageAsync(IFormFile imageFile)
        {
            // Both fields stay null when there is no file, which callers read as nothing to store
            // and no error.
            var result = new ImageUploadResult<CreateLeadResDto>();

            if (imageFile == null || imageFile.Length == 0)
            {
                return result;
            }

            try
            {
                // The name joins the current UTC ticks, the current user id and the lowercased
                // original extension. For example, ticks 638400000000000000, user 42 and photo.PNG
                // give 638400000000000000_42_leadProfile.png; a file with no extension gets none.
                var extension = Path.GetExtension(imageFile.FileName)?.ToLowerInvariant();
                var fileName = $"{DateTime.UtcNow.Ticks}_{_currentUserService.UserId}_leadProfile{extension}";
                result.ImageUrl = await _storageService.UploadFileAsync(imageFile, fileName);

                // An empty path from storage counts as a failure even when no exception was
                // thrown.
                if (string.IsNullOrEmpty(result.ImageUrl))
                {
                    _logger.LogWarning($"{nameof(UploadLeadProfileImageAsync)} Failed to upload lead profile image");
                    result.ErrorResponse = new Response<CreateLeadResDto>
                    {
                        IsSuccess = false,
                        Message = "Failed to upload profile image. Please try again.",
                        Result = null
                    };
                }
            }
            catch (Exception ex)
            {
                // Any exception from naming or uploading is logged and turned into a failed
                // response instead of propagating to the caller.
                _logger.LogError(ex, $"{nameof(UploadLeadProfileImageAsync)} Error uploading lead profile image");
                result.ErrorResponse = new Response<CreateLeadResDto>
                {
                    IsSuccess = false,
                    Message = "An error occurred while uploading the profile image.",
                    Result = null
                };
            }

            return result;
        }

        /// <summary>
        /// Uploads lead profile image for update scenarios, handles old image deletion.
        /// </summary>
        private async Task<ImageUploadResult<bool>> UploadLeadProfileImageForUpdateAsync(IFormFile imageFile, string existingImageUrl)
        {
            // Follows the same steps as the create upload, but its error response is typed for the
            // bool update result, and it also removes the image being replaced.
            var result = new ImageUploadResult<bool>();

            if (imageFile == null || imageFile.Length == 0)
            {
                return result;
            }

            try
            {
                var extension = Path.GetExtension(imageFile.FileName)?.ToLowerInvariant();
                var fileName = $"{DateTime.UtcNow.Ticks}_{_currentUserService.UserId}_leadProfile{extension}";
                result.ImageUrl = await _storageService.UploadFileAsync(imageFile, fileName);

                // Delete old image if exists and new one was uploaded
                if (!string.IsNullOrEmpty(result.ImageUrl) && !string.IsNullOrEmpty(existingImageUrl))
                {
                    // The old image is deleted only after the new one returned a path, so a failed
                    // upload never leaves the lead without its image. A failed delete is only
                    // logged as a warning and does not fail the update.
                    try
                    {
                        await _storageService.DeleteDocument(existingImageUrl);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogWarning(ex, $"{nameof(UploadLeadProfileImageForUpdateAsync)} Failed to delete old image: {existingImageUrl}");
                    }
                }

                // The delete step above cannot run when the path is empty, so this branch only
                // reports the upload failure.
                if (string.IsNullOrEmpty(result.ImageUrl))
                {
                    _logger.LogWarning($"{nameof(UploadLeadProfileImageForUpdateAsync)} Failed to upload lead profile image");
                    result.ErrorResponse = new Response<bool>
                    {
                        IsSuccess = false,
                        Message = "Failed to upload profile image. Please try again.",
                        Result = false
                    };
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"{nameof(UploadLeadProfileImageForUpdateAsync)} Error uploading lead profile image");
                result.ErrorResponse = new Response<bool>
                {
                    IsSuccess = false,
                    Message = "An error occurred while uploading the profile image.",
                    Result = false
                };
            }

            return result;
        }

        /// <summary>
        /// Helper class to hold image upload results.
        /// </summary>
        private class ImageUploadResult<T>
        {
            /// <summary>
            /// Holds either the stored image path or a ready error response; callers check
            /// ErrorResponse first and return it as is.
            /// </summary>
            public string? ImageUrl { get; set; }
            public Response<T>? ErrorResponse { get; set; }
        }

        public async Task<Response<GetLeadResDto>> GetLeadByIdAsync(long id)
        {
            _logger.LogInformation($"{nameof(GetLeadByIdAsync)} Method Running");

            // Include loads the assigned user so the display name can be built without a second
            // query.
            var lead = await _leadRepository.TableNoTracking
                .Include(l => l.AssignedToUser)
                .FirstOrDefaultAsync(l => l.Id == id);

            if (lead == null)
            {
                return new Response<GetLeadResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var result = _mapper.Map<GetLeadResDto>(lead);
            // Uses the trimmed full name when first and last name together are not blank,
            // otherwise the user name. For example, FirstName Ana with a null LastName gives Ana,
            // and both null give UserName. With no assigned user, the result is null.
            result.AssignedToUserName = lead.AssignedToUser != null && !string.IsNullOrWhiteSpace(lead.AssignedToUser.FirstName + lead.AssignedToUser.LastName)
                ? $"{lead.AssignedToUser.FirstName} {lead.AssignedToUser.LastName}".Trim()
                : lead.AssignedToUser?.UserName;

            // Convert relative path to full URL for profile image
            if (!string.IsNullOrEmpty(result.ProfileImageUrl))
            {
                // If the storage service returns null for the signed URL, the stored path is
                // returned unchanged.
                result.ProfileImageUrl = _storageService.GetBlobUrlWithSas(result.ProfileImageUrl) ?? result.ProfileImageUrl;
            }

            return new Response<GetLeadResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<ResponseListDto<GetLeadListResDto>>> GetLeadsAsync(GetLeadListReqDto request)
        {
            _logger.LogInformation($"{nameof(GetLeadsAsync)} Method Running");

            // Normalises SortBy: the alias CreatedAt becomes CreatedDate, null becomes Id, and any
            // other value, listed or not, passes through unchanged.
            request.SortBy = request.SortBy switch
            {
                "FirstName" => "FirstName",
                "LastName" => "LastName",
                "Email" => "Email",
                "Company" => "Company",
                "Source" => "Source",
                "CreatedDate" => "CreatedDate",
                "CreatedAt" => "CreatedDate",
                "IsActive" => "IsActive",
                _ => request.SortBy ?? "Id"
            };

            // Each WhereIf adds its filter only when the request field is set, so an empty request
            // returns every lead; the active filters combine with AND.
            var query = _leadRepository.TableNoTracking
                .Include(l => l.AssignedToUser)
                .WhereIf(request.Id.HasValue, l => l.Id == request.Id!)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), l =>
                    (l.FirstName != null && l.FirstName.Contains(request.Keyword!)) ||
                    (l.LastName != null && l.LastName.Contains(request.Keyword!)) ||
                    (l.Email != null && l.Email.Contains(request.Keyword!)) ||
                    (l.Phone != null && l.Phone.Contains(request.Keyword!)) ||
                    (l.Company != null && l.Company.Contains(request.Keyword!)) ||
                    (l.Source != null && l.Source.Contains(request.Keyword!)))
                .WhereIf(request.IsActive.HasValue, l => l.IsActive == request.IsActive!.Value)
                .WhereIf(!string.IsNullOrEmpty(request.Source), l => l.Source == request.Source!)
                .WhereIf(request.AssignedToUserId.HasValue, l => l.AssignedToUserId == request.AssignedToUserId!.Value)
                .WhereIf(request.CreatedFrom.HasValue, l => l.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, l => l.CreatedDate <= request.CreatedTo!.Value);

            // Counted after filtering but before ordering and paging, so the total covers all
            // matching rows and not just the current page.
            var totalCount = await query.CountAsync();

            // The request's SortOrder is passed negated as the direction argument.
            query = query
                .OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

            // The projection builds the assigned user's display name by the same rule as the
            // single-lead read.
            var items = await query
                .PageBy(request.PageNumber, request.PageSize)
                .Select(l => new GetLeadListResDto
                {
                    Id = l.Id,
                    FirstName = l.FirstName,
                    LastName = l.LastName,
                    Email = l.Email,
                    Phone = l.Phone,
                    Company = l.Company,
                    Source = l.Source,
                    ProfileImageUrl = l.ProfileImageUrl,
                    AssignedToUserId = l.AssignedToUserId,
                    AssignedToUserName = l.AssignedToUser != null && !string.IsNullOrWhiteSpace(l.AssignedToUser.FirstName + l.AssignedToUser.LastName)
                        ? $"{l.AssignedToUser.FirstName} {l.AssignedToUser.LastName}".Trim()
                        : l.AssignedToUser != null ? l.AssignedToUser.UserName : null,
                    IsActive = l.IsActive,
                    CreatedDate = l.CreatedDate,
                    CreatedBy = l.CreatedBy,
                    ModifiedDate = l.ModifiedDate,
                    ModifiedBy = l.ModifiedBy
                })
                .ToListAsync();

            // Convert relative paths to SAS URLs for profile images
            foreach (var lead in items)
            {
                // Signing happens after the rows are loaded, because it calls the storage service
                // once per lead.
                if (!string.IsNullOrEmpty(lead.ProfileImageUrl))
                {
                    lead.ProfileImageUrl = _storageService.GetBlobUrlWithSas(lead.ProfileImageUrl) ?? lead.ProfileImageUrl;
                }
            }

            // Pagination info is built from the requested page number and size together with the
            // filtered total.
            var result = new ResponseListDto<GetLeadListResDto>
            {
                Items = items,
                PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "")
            };

            _logger.LogInformation($"{nameof(GetLeadsAsync)} Method Executed");
            return new Response<ResponseListDto<GetLeadListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<bool>> UpdateLeadAsync(long id, UpdateLeadReqDto request)
        {
            _logger.LogInformation($"{nameof(UpdateLeadAsync)} Method Running");

            // Loaded untracked; the changes made below are written back through the repository's
            // Update.
            var existing = await _leadRepository.TableNoTracking
                .FirstOrDefaultAsync(l => l.Id == id);

            if (existing == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Handle profile image upload
            var imageUploadResult = await UploadLeadProfileImageForUpdateAsync(request.ProfileImageUrl, existing.ProfileImageUrl);
            // A failed upload returns before any field changes, so the stored lead stays as it
            // was.
            if (imageUploadResult.ErrorResponse != null)
            {
                return imageUploadResult.ErrorResponse;
            }

            // Assign uploaded image URL if available
            if (!string.IsNullOrEmpty(imageUploadResult.ImageUrl))
            {
                existing.ProfileImageUrl = imageUploadResult.ImageUrl;
            }

            // Request values are copied onto the loaded entity here, after the new image path has
            // been set.
            _mapper.Map(request, existing);

            // Applies the same assignment rule as create: 0 or an unknown user id is stored as
            // null.
            if (existing.AssignedToUserId == null || existing.AssignedToUserId == 0)
            {
                existing.AssignedToUserId = null;
            }
            else if (!await _userRepository.TableNoTracking.AnyAsync(u => u.Id == existing.AssignedToUserId.Value))
            {
                existing.AssignedToUserId = null;
            }

            await _leadRepository.Update(existing);

            _logger.LogInformation($"{nameof(UpdateLeadAsync)} Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        public async Task<Response<bool>> DeleteLeadAsync(long id)
        {
            _logger.LogInformation($"{nameof(DeleteLeadAsync)} Method Running");

            // Fetched first to tell a missing id from an existing one; a missing id returns a
            // failed "Not Found" response and nothing is deleted.
            var lead = await _leadRepository.TableNoTracking
                .FirstOrDefaultAsync(l => l.Id == id);

            if (lead == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _leadRepository.Delete(lead);

            _logger.LogInformation($"{nameof(DeleteLeadAsync)} Method Executed");
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
