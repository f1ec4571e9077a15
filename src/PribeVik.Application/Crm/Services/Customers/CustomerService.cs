/*
 * Manages customer records: creation and update with uniqueness checks on CNIC and email and an
 * optional image upload to storage, lookup by id, a filtered and paged listing, deletion, and a
 * report export built on that listing. Reads go through the repository's no-tracking query with
 * customer type and booking ownership data included, and writes go through the repository's Add,
 * Update and Delete. Public methods report not-found and duplicate cases through a Response whose
 * IsSuccess and Message carry the outcome. The private validators return null when a check passes,
 * or a ready failure response that the caller returns at once. The image helpers wrap either the
 * uploaded URL or an error response in ImageUploadResult.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Crm.Interfaces;
using PribeVik.Application.Crm.Services.Customers.Dtos;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Crm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Domain.Entities.Esm;

namespace PribeVik.Application.Crm.Services.Customers
{
    using Microsoft.AspNetCore.Http;

    public class CustomerService : ICustomerService
    {
        /// <summary>
        /// Source of every customer query and of all writes; queries use TableNoTracking.
        /// </summary>
        private readonly IRepository<Customer> _customerRepository;
        private readonly ILogger<CustomerService> _logger;
        private readonly IMapper _mapper;
        /// <summary>
        /// Stores new customer images and deletes a replaced one during update.
        /// </summary>
        private readonly IStorageService _storageService;
        /// <summary>
        /// Supplies UserId, which becomes part of each uploaded image file name.
        /// </summary>
        private readonly ICurrentUserService _currentUserService;
        /// <summary>
        /// Turns the listing rows into report bytes in the requested format.
        /// </summary>
        private readonly IReportRenderer _reportRenderer;

        public CustomerService(
            IRepository<Customer> customerRepository,
            ILogger<CustomerService> logger,
            IMapper mapper,
            IStorageService storageService,
            ICurrentUserService currentUserService,
            IReportRenderer reportRenderer)
        {
            _customerRepository = customerRepository;
            _logger = logger;
            _mapper = mapper;
            _storageService = storageService;
            _currentUserService = currentUserService;
            _reportRenderer = reportRenderer;
        }

        /// <summary>
        /// Runs the CNIC check, then the email check, then the image upload, then mapping and Add.
        /// The first failure returns its response and stops the remaining steps, so a duplicate
        /// CNIC or email means no image is uploaded and nothing is saved.
        /// </summary>
        public async Task<Response<CreateCustomerResDto>> CreateCustomerAsync(CreateCustomerReqDto request)
        {
            _logger.LogInformation("CreateCustomerAsync Method Running");

            var cnicValidation = await ValidateCnicForCreateAsync(request.CNIC);
            if (cnicValidation != null) return cnicValidation;

            var emailValidation = await ValidateEmailForCreateAsync(request.Email);
            if (emailValidation != null) return emailValidation;

            var imageResult = await UploadCustomerImageAsync(request.ImageUrl);
            if (imageResult.ErrorResponse != null) return imageResult.ErrorResponse;

            // Mapping happens after the upload so that the URL produced by storage can be written
            // onto the new entity.
            var customer = _mapper.Map<Customer>(request);

            // The URL is set only when a file was actually uploaded; with no file, ImageUrl stays
            // as the mapper left it.
            if (!string.IsNullOrEmpty(imageResult.ImageUrl))
            {
                customer.ImageUrl = imageResult.ImageUrl;
            }

            await _customerRepository.Add(customer);

            _logger.LogInformation($"{nameof(CreateCustomerAsync)} Method Executed - Customer created with ID: {customer.Id}");

            return new Response<CreateCustomerResDto>
            {
                IsSuccess = true,
                Message = ResponseMsg.CreatedSuccessfully,
                Result = _mapper.Map<CreateCustomerResDto>(customer)
            };
        }

        public async Task<Response<GetCustomerResDto?>> GetCustomerByIdAsync(long id)
        {
            _logger.LogInformation("GetCustomerByIdAsync Method Running");

            // Loads the customer with its type and, for each ownership, the booking with its
            // status and the ownership role, so the DTO fields below can be filled from the loaded
            // graph.
            var customer = await _customerRepository.TableNoTracking
                .Include(c => c.CustomerType)
                .Include(c => c.BookingOwnerships)
                    .ThenInclude(o => o.Booking)
                        .ThenInclude(b => b.BookingStatus)
                .Include(c => c.BookingOwnerships)
                    .ThenInclude(o => o.Role)
                .FirstOrDefaultAsync(c => c.Id == id);

            // An unknown id is reported as a failed response with NotFound, not as an exception.
            if (customer == null)
            {
                return new Response<GetCustomerResDto?>
                {
                    IsSuccess = false,
                    Message = ResponseMsg.NotFound,
                    Result = null
                };
            }

            var customerDto = _mapper.Map<GetCustomerResDto>(customer);
            // CustomerType may be absent, giving a null name.
            customerDto.CustomerTypeName = customer.CustomerType?.Name;
            // A null ownership collection yields an empty list, and ownerships whose Booking is
            // null are left out, so each listed entry has a booking number and date.
            customerDto.PurchasedBookings = (customer.BookingOwnerships ?? new List<BookingOwnership>())
                .Where(o => o.Booking != null)
                .Select(o => new CustomerPurchasedBookingDto
                {
                    BookingId = o.BookingId,
                    BookingNo = o.Booking.BookingNo,
                    BookingDate = o.Booking.BookingDate,
                    BookingStatusName = o.Booking.BookingStatus?.Name,
                    SharePct = o.SharePct,
                    OwnershipRoleName = o.Role?.Name
                })
                .ToList();
            return new Response<GetCustomerResDto?>
            {
                IsSuccess = true,
                Message = ResponseMsg.FectchedSuccessfully,
                Result = customerDto
            };
        }

        /// <summary>
        /// Filters, counts, sorts and pages customers, then projects each row to a list DTO that
        /// carries its purchased bookings.
        /// </summary>
        public async Task<Response<ResponseListDto<GetCustomerListResDto>?>> GetCustomersAsync(GetCustomerListReqDto request)
        {
            _logger.LogInformation("GetCustomersAsync Method Running");

            // Normalises SortBy before it reaches OrderByIf. "CreatedAt" becomes "CreatedDate",
            // the listed names stay as they are, any other non-null text passes through unchanged,
            // and null becomes "Id". An empty string stays empty, because ?? only replaces null.
            request.SortBy = request.SortBy switch
            {
                "FirstName" => "FirstName",
                "LastName" => "LastName",
                "Email" => "Email",
                "CNIC" => "CNIC",
                "CreatedDate" => "CreatedDate",
                "CreatedAt" => "CreatedDate",
                "IsActive" => "IsActive",
                _ => request.SortBy ?? "Id"
            };

            var result = new ResponseListDto<GetCustomerListResDto>();

            // Each filter is given to WhereIf together with a check on whether its request value
            // is present. Keyword matches customers whose first, last or middle name, email or
            // CNIC contains it, with null columns skipped. CreatedFrom and CreatedTo are both
            // inclusive bounds on CreatedDate.
            var query = _customerRepository.TableNoTracking
                .Include(c => c.CustomerType)
                .Include(c => c.BookingOwnerships)
                    .ThenInclude(o => o.Booking)
                        .ThenInclude(b => b.BookingStatus)
                .Include(c => c.BookingOwnerships)
                    .ThenInclude(o => o.Role)
                .WhereIf(request.Id.HasValue, c => c.Id == request.Id)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword),
                    c => (c.FirstName != null && c.FirstName.Contains(request.Keyword!)) ||
                         (c.LastName != null && c.LastName.Contains(request.Keyword!)) ||
                         (c.MiddleName != null && c.MiddleName.Contains(request.Keyword!)) ||
                         (c.Email != null && c.Email.Contains(request.Keyword!)) ||
                         (c.CNIC != null && c.CNIC.Contains(request.Keyword!)))
                .WhereIf(request.IsActive.HasValue, c => c.IsActive == request.IsActive!.Value)
                .WhereIf(request.CustomerTypeId.HasValue, c => c.CustomerTypeId == request.CustomerTypeId!.Value)
                .WhereIf(request.CreatedFrom.HasValue, c => c.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, c => c.CreatedDate <= request.CreatedTo!.Value);


            // Counted after filtering but before ordering and paging, so totalCount is the size of
            // the whole filtered set and not of one page.
            var totalCount = await query.CountAsync();

            // The condition is false when SortBy is empty; for example an incoming "" stays ""
            // after the switch above. The negated SortOrder is what goes in as the third argument.
            query = query.OrderByIf((!string.IsNullOrEmpty(request.SortBy)), request.SortBy!, (!request.SortOrder));

            // The projection is part of the database query. Null checks are written as ternaries
            // because C# expression trees do not allow the ?. operator.
            result.Items = await query
                .PageBy(request.PageNumber, request.PageSize)
                .Select(c => new GetCustomerListResDto
                {
                    Id = c.Id,
                    FirstName = c.FirstName,
                    MiddleName = c.MiddleName,
                    LastName = c.LastName,
                    CNIC = c.CNIC,
                    Email = c.Email,
                    CustomerTypeId = c.CustomerTypeId,
                    CustomerTypeName = c.CustomerType != null ? c.CustomerType.Name : null,
                    IsActive = c.IsActive,
                    CreatedDate = c.CreatedDate,
                    CreatedBy = c.CreatedBy,
                    ModifiedDate = c.ModifiedDate,
                    ModifiedBy = c.ModifiedBy,
                    PurchasedBookings = c.BookingOwnerships
                        .Where(o => o.Booking != null)
                        .Select(o => new CustomerPurchasedBookingDto
                        {
                            BookingId = o.BookingId,
                            BookingNo = o.Booking.BookingNo,
                            BookingDate = o.Booking.BookingDate,
                            BookingStatusName = o.Booking.BookingStatus != null ? o.Booking.BookingStatus.Name : null,
                            SharePct = o.SharePct,
                            OwnershipRoleName = o.Role != null ? o.Role.Name : null
                        })
                        .ToList()
                })
                .ToListAsync();

            // Page metadata is built from the request's page number and size and the filtered
            // total, with an empty string as the last argument.
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize, "");

            _logger.LogInformation("GetCustomersAsync Method Executed");

            return new Response<ResponseListDto<GetCustomerListResDto>?>
            {
                IsSuccess = true,
                Message = ResponseMsg.FectchedSuccessfully,
                Result = result
            };
        }


        /// <summary>
        /// Builds the export from GetCustomersAsync's filtered list, keeps only the report columns,
        /// and renders them with the customer listing RDLC definition.
        /// </summary>
        public async Task<Response<byte[]?>> DownloadCustomerReportAsync(CustomerReportRequestDto request)
        {
            _logger.LogInformation("DownloadCustomerReportAsync Method Running");

            // One page of 50000 rows, so at most 50000 customers are exported. No Id or SortBy is
            // set, so the listing's switch turns the null SortBy into "Id".
            var listResponse = await GetCustomersAsync(new GetCustomerListReqDto
            {
                PageNumber = 1,
                PageSize = 50000,
                Keyword = request.Keyword,
                IsActive = request.IsActive,
                CustomerTypeId = request.CustomerTypeId,
                CreatedFrom = request.CreatedFrom,
                CreatedTo = request.CreatedTo
            });

            // A null result or item list becomes an empty list, so the renderer still gets a data
            // source.
            var customers = listResponse.Result?.Items ?? new List<GetCustomerListResDto>();

            // Only the columns the report shows are copied; ids, audit fields and bookings are
            // dropped.
            var reportData = customers.Select(c => new CustomerListingReportItemDto
            {
                FirstName = c.FirstName,
                MiddleName = c.MiddleName,
                LastName = c.LastName,
                CNIC = c.CNIC,
                Email = c.Email,
                CustomerTypeName = c.CustomerTypeName,
                IsActive = c.IsActive
            }).ToList();

            // A missing format defaults to "pdf". The value is trimmed and upper-cased, so " pdf "
            // and "Pdf" both reach the renderer as "PDF".
            var format = (request.Format ?? "pdf").Trim().ToUpperInvariant();

            var bytes = _reportRenderer.RenderReport(
                reportFileName: "Crm/CustomerListing.rdlc",
                dataSourceName: "CustomerListing",
                data: reportData,
                format: format);

            _logger.LogInformation("DownloadCustomerReportAsync Method Executed");

            return new Response<byte[]?>
            {
                IsSuccess = true,
                Message = ResponseMsg.FectchedSuccessfully,
                Result = bytes
            };
        }
        /// <summary>
        /// Loads the stored customer, checks the changed CNIC and email against other customers,
        /// replaces the image if a new file came in, then maps the request over the loaded entity
        /// and saves it.
        /// </summary>
        public async Task<Response<bool>> UpdateCustomerAsync(long id, UpdateCustomerReqDto request)
        {
            _logger.LogInformation("UpdateCustomerAsync Method Running");

            // Loaded without tracking; the changes are sent back explicitly through Update below.
            var existingCustomer = await _customerRepository.TableNoTracking
                .FirstOrDefaultAsync(c => c.Id == id);

            if (existingCustomer == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = ResponseMsg.NotFound,
                    Result = false
                };
            }

            // The stored CNIC and email are passed so that values the customer already holds are
            // not treated as duplicates.
            var cnicValidation = await ValidateCnicForUpdateAsync(request.CNIC, existingCustomer.CNIC, id);
            if (cnicValidation != null) return cnicValidation;

            var emailValidation = await ValidateEmailForUpdateAsync(request.Email, existingCustomer.Email, id);
            if (emailValidation != null) return emailValidation;

            // Any failed upload ends the update before mapping, leaving the stored record
            // unchanged.
            var imageResult = await UploadCustomerImageForUpdateAsync(request.ImageUrl, existingCustomer.ImageUrl);
            if (imageResult.ErrorResponse != null) return imageResult.ErrorResponse;

            // The map leaves ImageUrl alone, so the new URL set here is kept.
            if (!string.IsNullOrEmpty(imageResult.ImageUrl))
            {
                existingCustomer.ImageUrl = imageResult.ImageUrl;
            }

            // Copies the request fields onto the loaded entity, keeping its Id, before Update
            // writes it.
            _mapper.Map(request, existingCustomer);
            await _customerRepository.Update(existingCustomer);

            _logger.LogInformation("UpdateCustomerAsync Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = ResponseMsg.UpdatedSuccessfully,
                Result = true
            };
        }

        /// <summary>
        /// Looks up the customer first so that an unknown id returns NotFound instead of calling
        /// Delete.
        /// </summary>
        public async Task<Response<bool>> DeleteCustomerAsync(long id)
        {
            _logger.LogInformation("DeleteCustomerAsync Method Running");

            var customer = await _customerRepository.TableNoTracking.FirstOrDefaultAsync(c => c.Id == id);
            if (customer == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = ResponseMsg.NotFound,
                    Result = false
                };
            }

            await _customerRepository.Delete(customer);

            _logger.LogInformation("DeleteCustomerAsync Method Executed");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = ResponseMsg.DeletedSuccessfully,
                Result = true
            };
        }

        #region Private Helper Methods

        /// <summary>
        /// A null return means the CNIC may be used. An empty or missing CNIC is never checked, so
        /// any number of customers can have no CNIC.
        /// </summary>
        private async Task<Response<CreateCustomerResDto?>?> ValidateCnicForCreateAsync(string? cnic)
        {
            if (string.IsNullOrEmpty(cnic)) return null;

            // Any other customer with an exactly equal CNIC makes this a duplicate; the message
            // quotes the submitted value.
            var existingCustomer = await _customerRepository.TableNoTracking.FirstOrDefaultAsync(c => c.CNIC == cnic);
            if (existingCustomer != null)
            {
                return new Response<CreateCustomerResDto?>
                {
                    IsSuccess = false,
                    Message = "Customer with CNIC '" + cnic + "' already exists.",
                    Result = null
                };
            }
            return null;
        }

        /// <summary>
        /// Same contract as the CNIC check: null means usable, and empty email skips the lookup.
        /// </summary>
        private async Task<Response<CreateCustomerResDto?>?> ValidateEmailForCreateAsync(string? email)
        {
            if (string.IsNullOrEmpty(email)) return null;

            var existingCustomer = await _customerRepository.TableNoTracking.FirstOrDefaultAsync(c => c.Email == email);
            if (existingCustomer != null)
            {
                return new Response<CreateCustomerResDto?>
                {
                    IsSuccess = false,
                    Message = "Customer with email '" + email + "' already exists.",
                    Result = null
                };
            }
            return null;
        }

        /// <summary>
        /// Used on update. For example, resubmitting the customer's own stored CNIC returns null
        /// with no query, and a new CNIC is looked up while excluding this customer's id.
        /// </summary>
        private async Task<Response<bool>?> ValidateCnicForUpdateAsync(string? cnic, string? existingCnic, long customerId)
        {
            if (string.IsNullOrEmpty(cnic) || cnic == existingCnic) return null;

            var existingCustomer = await _customerRepository.TableNoTracking.FirstOrDefaultAsync(c => c.CNIC == cnic && c.Id != customerId);
            if (existingCustomer != null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Customer with CNIC '" + cnic + "' already exists.",
                    Result = false
                };
            }
            return null;
        }

        private async Task<Response<bool>?> ValidateEmailForUpdateAsync(string? email, string? existingEmail, long customerId)
        {
            // Same rule as the CNIC update check, applied to email.
            if (string.IsNullOrEmpty(email) || email == existingEmail) return null;

            var existingCustomer = await _customerRepository.TableNoTracking.FirstOrDefaultAsync(c => c.Email == email && c.Id != customerId);
            if (existingCustomer != null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Customer with email '" + email + "' already exists.",
                    Result = false
                };
            }
            return null;
        }

        /// <summary>
        /// Returns an empty result when no file or an empty file is given, a result with ImageUrl
        /// after a successful upload, or a result with ErrorResponse when storage returns no URL or
        /// throws.
        /// </summary>
        private async Task<ImageUploadResult<CreateCustomerResDto>> UploadCustomerImageAsync(IFormFile? imageFile)
        {
            var result = new ImageUploadResult<CreateCustomerResDto>();

            if (imageFile == null || imageFile.Length == 0) return result;

            try
            {
                // The extension keeps its dot and is lower-cased, so "Photo.JPG" gives ".jpg" and
                // the stored name is "<ticks>_<userId>_customerImage.jpg".
                var extension = Path.GetExtension(imageFile.FileName)?.ToLowerInvariant();
                var fileName = $"{DateTime.UtcNow.Ticks}_{_currentUserService.UserId}_customerImage{extension}";
                result.ImageUrl = await _storageService.UploadFileAsync(imageFile, fileName);

                // A null or empty URL from storage counts as a failed upload, and the error
                // response is set alongside it.
                if (string.IsNullOrEmpty(result.ImageUrl))
                {
                    _logger.LogWarning("UploadCustomerImageAsync Failed to upload customer image");
                    result.ErrorResponse = new Response<CreateCustomerResDto?>
                    {
                        IsSuccess = false,
                        Message = "Failed to upload customer image. Please try again.",
                        Result = null
                    };
                }
            }
            catch (Exception ex)
            {
                // Any exception from naming or uploading is logged and turned into an error
                // response, so CreateCustomerAsync returns a failure instead of throwing.
                _logger.LogError(ex, "UploadCustomerImageAsync Error uploading customer image");
                result.ErrorResponse = new Response<CreateCustomerResDto?>
                {
                    IsSuccess = false,
                    Message = "An error occurred while uploading the customer image.",
                    Result = null
                };
            }

            return result;
        }

        /// <summary>
        /// Works like the create upload, but after a successful upload it also removes the
        /// customer's previous image from storage.
        /// </summary>
        private async Task<ImageUploadResult<bool>> UploadCustomerImageForUpdateAsync(IFormFile? imageFile, string? existingImageUrl)
        {
            var result = new ImageUploadResult<bool>();

            if (imageFile == null || imageFile.Length == 0) return result;

            try
            {
                var extension = Path.GetExtension(imageFile.FileName)?.ToLowerInvariant();
                var fileName = $"{DateTime.UtcNow.Ticks}_{_currentUserService.UserId}_customerImage{extension}";
                result.ImageUrl = await _storageService.UploadFileAsync(imageFile, fileName);

                // The old image is deleted only once the new one is stored, so a failed upload
                // leaves the existing image in place.
                if (!string.IsNullOrEmpty(result.ImageUrl))
                {
                    if (!string.IsNullOrEmpty(existingImageUrl))
                    {
                        try
                        {
                            // Removing the old image is only best effort: its own catch logs a
                            // warning and the update carries on with the new URL.
                            await _storageService.DeleteDocument(existingImageUrl);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogWarning(ex, $"UploadCustomerImageForUpdateAsync Failed to delete old customer image: {existingImageUrl}");
                        }
                    }
                }
                else
                {
                    // An empty URL is treated the same way as in the create path, and the old
                    // image is not touched.
                    _logger.LogWarning("UploadCustomerImageForUpdateAsync Failed to upload customer image");
                    result.ErrorResponse = new Response<bool>
                    {
                        IsSuccess = false,
                        Message = "Failed to upload customer image. Please try again.",
                        Result = false
                    };
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "UploadCustomerImageForUpdateAsync Error uploading customer image");
                result.ErrorResponse = new Response<bool>
                {
                    IsSuccess = false,
                    Message = "An error occurred while uploading the customer image.",
                    Result = false
                };
            }

            return result;
        }

        /// <summary>
        /// Carries the outcome of an image upload. ErrorResponse is checked first by callers. When
        /// both properties are null, no file was supplied.
        /// </summary>
        private class ImageUploadResult<T>
        {
            /// <summary>
            /// Set only when storage returned a URL for the uploaded file.
            /// </summary>
            public string? ImageUrl { get; set; }
            /// <summary>
            /// Typed to match the calling method's response so that it can be returned directly.
            /// </summary>
            public Response<T>? ErrorResponse { get; set; }
        }

        #endregion
    }
}
