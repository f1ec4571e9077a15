/*
 * Manages bookings of plot files: creating, reading, listing, updating and deleting them,
 * rendering listing and detail reports, and replacing the set of owners. Creation runs in a fixed
 * order: reject a taken booking number, insert the booking to obtain its Id, write ownership rows,
 * then generate an unpaid down payment voucher and rounded installment vouchers from the payment
 * plan. The list, report and detail form paths all funnel loaded bookings through
 * MapBookingToListDto, which sorts vouchers, classifies them as paid or unpaid from the status
 * name and recomputes plot pricing from current price and premium rules. Outcomes are returned as
 * Response objects carrying IsSuccess and a message.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PribeVik.Domain.Constants;

namespace PribeVik.Application.Esm.Services.Bookings
{
    /// <summary>
    /// Each public method loads what it needs through the injected repositories and returns a
    /// Response. Ownership roles, voucher statuses and voucher types are looked up by their Name,
    /// so rows with the names used here must exist for ownerships and vouchers to be written.
    /// </summary>
    public class BookingService : IBookingService
    {
        /// <summary>
        /// Matched against the Name column of VoucherStatus and VoucherType; if any one of these
        /// three rows is missing, GenerateVouchersForBookingAsync logs a warning and creates no
        /// vouchers at all.
        /// </summary>
        private const string VoucherStatusUnpaid = "Unpaid";
        private const string VoucherTypeDownPayment = "DownPayment";
        private const string VoucherTypeInstallment = "Installment";
        /// <summary>
        /// Installment amounts are rounded to whole multiples of this value before the leftover is
        /// reconciled on the last installment; the down payment is rounded only to two decimals,
        /// not to this step.
        /// </summary>
        private const int InstallmentRoundTo = 500;

        private readonly IRepository<Booking> _bookingRepository;
        private readonly IRepository<BookingOwnership> _bookingOwnershipRepository;
        private readonly IRepository<OwnershipRole> _ownershipRoleRepository;
        private readonly IRepository<Voucher> _voucherRepository;
        private readonly IRepository<PaymentPlanConfig> _paymentPlanConfigRepository;
        private readonly IRepository<VoucherStatus> _voucherStatusRepository;
        private readonly IRepository<VoucherType> _voucherTypeRepository;
        private readonly ILogger<BookingService> _logger;
        private readonly IMapper _mapper;
        private readonly IReportRenderer _reportRenderer;

        public BookingService(
            IRepository<Booking> bookingRepository,
            IRepository<BookingOwnership> bookingOwnershipRepository,
            IRepository<OwnershipRole> ownershipRoleRepository,
            IRepository<Voucher> voucherRepository,
            IRepository<PaymentPlanConfig> paymentPlanConfigRepository,
            IRepository<VoucherStatus> voucherStatusRepository,
            IRepository<VoucherType> voucherTypeRepository,
            ILogger<BookingService> logger,
            IMapper mapper,
            IReportRenderer reportRenderer)
        {
            _bookingRepository = bookingRepository;
            _bookingOwnershipRepository = bookingOwnershipRepository;
            _ownershipRoleRepository = ownershipRoleRepository;
            _voucherRepository = voucherRepository;
            _paymentPlanConfigRepository = paymentPlanConfigRepository;
            _voucherStatusRepository = voucherStatusRepository;
            _voucherTypeRepository = voucherTypeRepository;
            _logger = logger;
            _mapper = mapper;
            _reportRenderer = reportRenderer;
        }

        /// <summary>
        /// A taken booking number returns a failure without writing anything. The booking is
        /// inserted first because AddAndGetId supplies the Id that ownership and voucher rows
        /// reference. Ownerships are written only for a non-empty CustomerIds list, and vouchers
        /// only when the plan and the Unpaid status and voucher types exist, yet the booking still
        /// counts as created when those steps skip.
        /// </summary>
        public async Task<Response<CreateBookingResDto>> CreateBookingAsync(CreateBookingReqDto request)
        {
            _logger.LogInformation("CreateBookingAsync Method Running");

            // Check if booking with same number already exists
            var existingBooking = await _bookingRepository.TableNoTracking
                .FirstOrDefaultAsync(b => b.BookingNo == request.BookingNo);

            if (existingBooking != null)
            {
                return new Response<CreateBookingResDto>
                {
                    IsSuccess = false,
                    Message = $"Booking with booking number '{request.BookingNo}' already exists.",
                    Result = null
                };
            }

            var booking = _mapper.Map<Booking>(request);
            // The reassignment keeps the entity returned by AddAndGetId, whose Id the next two
            // calls depend on.
            booking = await _bookingRepository.AddAndGetId(booking);

            await AddOrReplaceOwnershipsAsync(booking.Id, request.CustomerIds);
            // Reads NetSalePrice, PaymentPlanId, InstallmentStartDate and BookingNo from the
            // entity mapped from the request, so voucher numbers take the form of the booking
            // number followed by a dash and a sequence number.
            await GenerateVouchersForBookingAsync(booking);

            _logger.LogInformation($"{nameof(CreateBookingAsync)} {ApplicationConstants.METHOD_EXECUTED} - Booking created with ID: {booking.Id}");

            return new Response<CreateBookingResDto>
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateBookingResDto>(booking)
            };
        }

        /// <summary>
        /// Loads one booking with status, dealer, sales person, plot file, plan and each owner's
        /// customer and role, maps it, then overwrites the name fields from those navigations. A
        /// missing Id returns IsSuccess false with Not Found.
        /// </summary>
        public async Task<Response<GetBookingResDto>> GetBookingByIdAsync(long id)
        {
            _logger.LogInformation("GetBookingByIdAsync Method Running");
            var booking = await _bookingRepository.TableNoTracking
                .Include(b => b.BookingStatus)
                .Include(b => b.Dealer)
                .Include(b => b.SalePerson)
                .Include(b => b.PlotFile)
                .Include(b => b.PaymentPlan)
                .Include(b => b.Ownerships)
                    .ThenInclude(o => o.Customer)
                .Include(b => b.Ownerships)
                    .ThenInclude(o => o.Role)
                .FirstOrDefaultAsync(b => b.Id == id);

            if (booking == null)
            {
                return new Response<GetBookingResDto>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var dto = _mapper.Map<GetBookingResDto>(booking);
            dto.BookingStatusName = booking.BookingStatus?.Name;
            dto.DealerName = booking.Dealer != null ? (booking.Dealer.FirstName + " " + booking.Dealer.LastName) : null;
            dto.SalePersonName = booking.SalePerson?.UserName;
            dto.PlotFileApplicationFormNo = booking.PlotFile?.ApplicationFormNo;
            dto.PaymentPlanName = booking.PaymentPlan?.Name;
            // Owners are ordered by OwnershipRoleId, so owners with the lower role Id list first;
            // a null collection yields an empty list. The customer name is trimmed, so a missing
            // last name leaves no trailing space.
            dto.Customers = (booking.Ownerships ?? new List<BookingOwnership>())
                .OrderBy(o => o.OwnershipRoleId)
                .Select(o => new BookingCustomerOwnershipDto
                {
                    CustomerId = o.CustomerId,
                    CustomerName = o.Customer != null ? $"{o.Customer.FirstName} {o.Customer.LastName}".Trim() : null,
                    CNIC = o.Customer?.CNIC,
                    Email = o.Customer?.Email,
                    SharePct = o.SharePct,
                    OwnershipRoleId = o.OwnershipRoleId,
                    OwnershipRoleName = o.Role?.Name,
                    IsActive = o.IsActive
                })
                .ToList();
            return new Response<GetBookingResDto>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = dto
            };
        }

        /// <summary>
        /// Builds one filtered query, counts it before paging so the total reflects every match,
        /// then sorts, pages and maps only the requested page. Each WhereIf adds its filter only
        /// when the matching request field has a value, so an empty request lists every booking
        /// page by page.
        /// </summary>
        public async Task<Response<ResponseListDto<GetBookingListResDto>>> GetBookingsAsync(GetBookingListReqDto request)
        {
            _logger.LogInformation("GetBookingsAsync Method Running");
            var result = new ResponseListDto<GetBookingListResDto>();

            // Normalize SortBy to match GetBookingListResDto property names
            request.SortBy = request.SortBy switch
            {
                "BookingNo" => "BookingNo",
                "BookingDate" => "BookingDate",
                "NetSalePrice" => "NetSalePrice",
                "CreatedDate" => "CreatedDate", // BaseEntity property
                "CreatedAt" => "CreatedDate",   // Map old name to BaseEntity
                "IsActive" => "IsActive",
                _ => request.SortBy ?? "Id"
            };

            // The plot file's block, size, use type, price rules and feature premium rules, plus
            // vouchers with their status, are loaded because MapBookingToListDto computes pricing
            // and paid totals in memory from these navigations and treats any unloaded one as
            // absent. Keyword is a substring match on booking number, form number or notes
            // reference, and the date ranges include both ends.
            var query = _bookingRepository.TableNoTracking.Include(b => b.BookingStatus)
                .Include(b => b.Dealer)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf.BlockStreet)
                        .ThenInclude(bs => bs.Block)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf.PlotSize)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf.PlotUseType)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf.BasePriceRule)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf.PlotFeatures)
                        .ThenInclude(f => f.FeatureType)
                            .ThenInclude(ft => ft.PremiumRules)
                                .ThenInclude(pr => pr.PremiumMode)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf.PlotSize)
                        .ThenInclude(ps => ps.BasePriceRules)
                .Include(b => b.Ownerships)
                    .ThenInclude(o => o.Customer)
                .Include(b => b.Ownerships)
                    .ThenInclude(o => o.Role)
                .Include(b => b.PaymentPlan)
                .Include(b => b.Vouchers)
                    .ThenInclude(v => v.VoucherStatus)
                .WhereIf(request.Id.HasValue, b => b.Id == request.Id!.Value)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), b =>
                    ((b.BookingNo != null && b.BookingNo.Contains(request.Keyword!)) ||
                      (b.FormNumber != null && b.FormNumber.Contains(request.Keyword!)) ||
                      (b.NotesRef != null && b.NotesRef.Contains(request.Keyword!))))
                .WhereIf(request.IsActive.HasValue, b => b.IsActive == request.IsActive!.Value)
                .WhereIf(request.BookingStatusId.HasValue, b => b.BookingStatusId == request.BookingStatusId!.Value)
                .WhereIf(request.DealerId.HasValue, b => b.DealerId == request.DealerId!.Value)
                .WhereIf(request.PlotFileId.HasValue, b => b.PlotFileId == request.PlotFileId!.Value)
                .WhereIf(request.BookingDateFrom.HasValue, b => b.BookingDate >= request.BookingDateFrom!.Value)
                .WhereIf(request.BookingDateTo.HasValue, b => b.BookingDate <= request.BookingDateTo!.Value)
                .WhereIf(request.CreatedFrom.HasValue, b => b.CreatedDate >= request.CreatedFrom!.Value)
                .WhereIf(request.CreatedTo.HasValue, b => b.CreatedDate <= request.CreatedTo!.Value);

            // Counted on the filtered but unpaged query, so TotalCount is the number of all
            // matches, not of the returned page.
            var totalCount = await query.CountAsync();

            // OrderByIf receives the negation of SortOrder as its third argument and is skipped
            // when SortBy is empty; PageBy then applies PageNumber and PageSize to the sorted
            // query.
            var bookings = await query
                .OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder)
                .PageBy(request.PageNumber, request.PageSize)
                .ToListAsync(CancellationToken.None);

            // Mapping runs in memory on the loaded page only.
            var items = bookings.Select(b => MapBookingToListDto(b)).ToList();

            result.Items = items;
            result.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize);

            _logger.LogInformation("GetBookingsAsync Method Executed");
            return new Response<ResponseListDto<GetBookingListResDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Applies the same keyword and field filters as the list query except the Id filter, loads
        /// every match without paging, sorts by booking date and then booking number, and flattens
        /// each booking into one report row. There is no not-found case: no matches still reach the
        /// renderer, with an empty list.
        /// </summary>
        public async Task<Response<byte[]>> DownloadBookingReportAsync(BookingReportRequestDto request)
        {
            _logger.LogInformation("DownloadBookingReportAsync Method Running");

            var query = _bookingRepository.TableNoTracking
                .Include(b => b.BookingStatus)
                .Include(b => b.Dealer)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.BlockStreet)
                        .ThenInclude(bs => bs!.Block)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.PlotSize)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.PlotUseType)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.BasePriceRule)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.PlotFeatures)
                        .ThenInclude(f => f.FeatureType)
                            .ThenInclude(ft => ft.PremiumRules)
                                .ThenInclude(pr => pr.PremiumMode)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.PlotSize)
                        .ThenInclude(ps => ps.BasePriceRules)
                .Include(b => b.Ownerships)
                    .ThenInclude(o => o.Customer)
                .Include(b => b.Ownerships)
                    .ThenInclude(o => o.Role)
                .Include(b => b.PaymentPlan)
                .Include(b => b.Vouchers)
                    .ThenInclude(v => v!.VoucherStatus)
                    .WhereIf(!string.IsNullOrEmpty(request.Keyword), b =>
                        ((b.BookingNo != null && b.BookingNo.Contains(request.Keyword!)) ||
                          (b.FormNumber != null && b.FormNumber.Contains(request.Keyword!)) ||
                          (b.NotesRef != null && b.NotesRef.Contains(request.Keyword!))))
                    .WhereIf(request.IsActive.HasValue, b => b.IsActive == request.IsActive!.Value)
                    .WhereIf(request.BookingStatusId.HasValue, b => b.BookingStatusId == request.BookingStatusId!.Value)
                    .WhereIf(request.DealerId.HasValue, b => b.DealerId == request.DealerId!.Value)
                    .WhereIf(request.PlotFileId.HasValue, b => b.PlotFileId == request.PlotFileId!.Value)
                    .WhereIf(request.BookingDateFrom.HasValue, b => b.BookingDate >= request.BookingDateFrom!.Value)
                    .WhereIf(request.BookingDateTo.HasValue, b => b.BookingDate <= request.BookingDateTo!.Value)
                    .WhereIf(request.CreatedFrom.HasValue, b => b.CreatedDate >= request.CreatedFrom!.Value)
                    .WhereIf(request.CreatedTo.HasValue, b => b.CreatedDate <= request.CreatedTo!.Value)
                .OrderBy(b => b.BookingDate)
                .ThenBy(b => b.BookingNo);

            var bookings = await query.ToListAsync(CancellationToken.None);
            var reportItems = bookings.Select(b =>
            {
                var dto = MapBookingToListDto(b);
                // Names are joined with a comma and space, skipping null or empty ones; when
                // owners exist but none has a name the result is an empty string rather than null.
                var customerNames = dto.Customers != null && dto.Customers.Count > 0
                    ? string.Join(", ", dto.Customers.Select(c => c.CustomerName).Where(n => !string.IsNullOrEmpty(n)))
                    : null;
                // Missing pricing or paid summary gives zero totals. TotalPrice is recomputed from
                // the plot file's current rules, whereas NetSalePrice is the value stored on the
                // booking, so the two columns can differ.
                return new BookingListingReportItemDto
                {
                    BookingNo = dto.BookingNo,
                    BookingDate = dto.BookingDate,
                    InstallmentStartDate = dto.InstallmentStartDate,
                    NetSalePrice = dto.NetSalePrice,
                    BookingStatusName = dto.BookingStatusName,
                    DealerName = dto.DealerName,
                    PlotFileApplicationFormNo = dto.PlotFileApplicationFormNo,
                    PaymentPlanName = dto.PaymentPlanName,
                    IsActive = dto.IsActive,
                    CustomerNames = customerNames,
                    BlockName = dto.Location?.BlockName,
                    PlotSizeName = dto.Location?.PlotSizeName,
                    TotalPrice = dto.Pricing?.TotalPrice ?? 0,
                    PaidAmount = dto.PaidUnpaidSummary?.TotalPaid ?? 0,
                    UnpaidAmount = dto.PaidUnpaidSummary?.TotalUnpaid ?? 0
                };
            }).ToList();

            // A null format becomes PDF; otherwise the text is trimmed and upper-cased, so " excel
            // " is passed on as EXCEL.
            var format = (request.Format ?? "pdf").Trim().ToUpperInvariant();
            var reportBytes = _reportRenderer.RenderReport("Esm/BookingListing.rdlc", "BookingListing", reportItems, format);

            _logger.LogInformation("DownloadBookingReportAsync Method Executed");
            return new Response<byte[]>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = reportBytes
            };
        }

        /// <summary>
        /// Builds a one-row dataset for a single booking's detail form. It reuses
        /// MapBookingToListDto for plot details, recomputed pricing, plan details and paid totals,
        /// flattens owners and vouchers into multi-line text fields, and takes the booking's stored
        /// price breakdown straight from the entity. An unknown Id returns Not Found.
        /// </summary>
        public async Task<Response<byte[]>> DownloadBookingDetailFormAsync(long bookingId, string format)
        {
            _logger.LogInformation("DownloadBookingDetailFormAsync Method Running");

            var booking = await _bookingRepository.TableNoTracking
                .Include(b => b.BookingStatus)
                .Include(b => b.Dealer)
                .Include(b => b.SalePerson)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.BlockStreet)
                        .ThenInclude(bs => bs!.Block)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.PlotSize)
                        .ThenInclude(ps => ps!.BasePriceRules)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.PlotUseType)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.BasePriceRule)
                .Include(b => b.PlotFile)
                    .ThenInclude(pf => pf!.PlotFeatures)
                        .ThenInclude(f => f.FeatureType)
                            .ThenInclude(ft => ft!.PremiumRules)
                                .ThenInclude(pr => pr.PremiumMode)
                .Include(b => b.Ownerships)
                    .ThenInclude(o => o.Customer)
                .Include(b => b.Ownerships)
                    .ThenInclude(o => o.Role)
                .Include(b => b.PaymentPlan)
                .Include(b => b.Vouchers)
                    .ThenInclude(v => v!.VoucherStatus)
                .FirstOrDefaultAsync(b => b.Id == bookingId, CancellationToken.None);

            if (booking == null)
            {
                return new Response<byte[]>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var dto = MapBookingToListDto(booking);
            var plotFile = booking.PlotFile;
            var pricing = dto.PlotFileDetails?.Pricing;
            var paymentPlan = dto.PaymentPlanDetails;

            // Build customer names (one-to-many), concatenated for report
            var customerDetails = (dto.Customers ?? new List<BookingCustomerOwnershipDto>())
                .Select((c, i) => $"{i + 1}. {c.CustomerName ?? "—"} | CNIC: {c.CNIC ?? "—"} | {c.OwnershipRoleName ?? "—"} | Share: {c.SharePct}%");
            // Each owner becomes one numbered line of name, CNIC, role and share percent, with an
            // em dash for any missing value, numbered in the role-Id order set by
            // MapBookingToListDto. Lines are joined with Environment.NewLine, and no owners gives
            // null.
            var customerDetailsText = customerDetails.Any() ? string.Join(Environment.NewLine, customerDetails) : null;

            // Build voucher details summary, one voucher per line
            var voucherDetails = (dto.Vouchers ?? new List<BookingVoucherItemDto>())
                .OrderBy(v => v.SeqNo ?? int.MaxValue)
                .ThenBy(v => v.DueDate)
                .Select(v => $"{v.VoucherNo} | {v.DueDate:yyyy-MM-dd} | {v.Amount:N0} | {v.VoucherStatusName ?? "—"}");
            // Sorted with missing SeqNo last, then by due date. Each line shows the voucher
            // number, the due date as year-month-day, the amount with thousands separators and no
            // decimals (33,500.00 prints as 33,500 under a culture using comma separators), and
            // the status name.
            var voucherDetailsText = voucherDetails.Any() ? string.Join(Environment.NewLine, voucherDetails) : null;

            // Build feature names (concatenated)
            var featureNamesText = dto.PlotFileDetails?.AttachedFeatureTypes != null && dto.PlotFileDetails.AttachedFeatureTypes.Count > 0
                ? string.Join(", ", dto.PlotFileDetails.AttachedFeatureTypes.Select(f => f.Name))
                : null;

            // Build plot size string
            var plotSizeText = plotFile?.PlotSize != null
                ? string.Join(" / ", new[] {
                    plotFile.PlotSize.Marla.HasValue ? $"{plotFile.PlotSize.Marla} Marla" : null,
                    plotFile.PlotSize.SqYd.HasValue ? $"{plotFile.PlotSize.SqYd} Sq.Yd" : null }.Where(s => !string.IsNullOrEmpty(s)))
                : null;

            // Prices come from two places: SizeBasePrice through NetSalePrice are stored on the
            // booking, while PlotBasePrice, PlotTotalPremium and PlotTotalPrice are recomputed
            // from current rules. The size text joins whichever of Marla and square yards exist,
            // for example 5 Marla / 125 Sq.Yd, and is an empty string when the plot size has
            // neither value.
            var detailFormDto = new BookingDetailFormReportDto
            {
                BookingNo = booking.BookingNo,
                FormNumber = booking.FormNumber,
                BookingDate = booking.BookingDate,
                InstallmentStartDate = booking.InstallmentStartDate,
                BookingStatusName = booking.BookingStatus?.Name,
                IsActive = booking.IsActive,
                NotesRef = booking.NotesRef,
                Notes = booking.Notes,
                RefferalDetails = booking.RefferalDetails,
                SizeBasePrice = booking.SizeBasePrice,
                PremiumAmount = booking.PremiumAmount,
                GrossPrice = booking.GrossPrice,
                DiscountAmount = booking.DiscountAmount,
                DiscountPercent = booking.DiscountPercent,
                DiscountReason = booking.DiscountReason,
                ProcessingFee = booking.ProcessingFee,
                NetSalePrice = booking.NetSalePrice,
                DealerName = booking.Dealer != null ? (booking.Dealer.FirstName + " " + booking.Dealer.LastName).Trim() : null,
                SalePersonName = booking.SalePerson?.UserName,
                PlotFileApplicationFormNo = plotFile?.ApplicationFormNo,
                BlockName = dto.PlotFileDetails?.BlockName,
                StreetName = dto.PlotFileDetails?.StreetName,
                PlotSizeName = dto.PlotFileDetails?.PlotSizeName,
                PlotSizeMarlaSqYd = plotSizeText,
                PlotUseTypeName = plotFile?.PlotUseType?.Name,
                FeatureNames = featureNamesText,
                PlotBasePrice = pricing?.BasePrice ?? 0,
                PlotTotalPremium = pricing?.TotalPremiumAmount ?? 0,
                PlotTotalPrice = pricing?.TotalPrice ?? 0,
                PaymentPlanName = paymentPlan?.Name,
                PaymentPlanDescription = paymentPlan?.Description,
                PaymentPlanYears = paymentPlan?.YearsDuration ?? 0,
                PaymentPlanInstallments = paymentPlan?.TotalInstallments ?? 0,
                PaymentPlanFrequency = paymentPlan?.FrequencyUnit,
                CustomerDetails = customerDetailsText,
                VoucherDetails = voucherDetailsText,
                TotalDue = dto.PaidUnpaidSummary?.TotalDue ?? 0,
                TotalPaid = dto.PaidUnpaidSummary?.TotalPaid ?? 0,
                TotalUnpaid = dto.PaidUnpaidSummary?.TotalUnpaid ?? 0,
                PaidCount = dto.PaidUnpaidSummary?.PaidCount ?? 0,
                UnpaidCount = dto.PaidUnpaidSummary?.UnpaidCount ?? 0,
                CreatedDate = booking.CreatedDate
            };

            // The single form is passed to the renderer as a one-element list.
            var reportItems = new List<BookingDetailFormReportDto> { detailFormDto };

            var formatUpper = (format ?? "pdf").Trim().ToUpperInvariant();
            var reportBytes = _reportRenderer.RenderReport("Esm/BookingDetailForm.rdlc", "BookingDetailForm", reportItems, formatUpper);

            _logger.LogInformation("DownloadBookingDetailFormAsync Method Executed");
            return new Response<byte[]>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = reportBytes
            };
        }

        /// <summary>
        /// Rejects an unknown Id and a booking number already held by another booking, then copies
        /// request fields onto the loaded entity and saves it. Ownerships are replaced only when
        /// CustomerIds is non-empty; a null or empty list leaves the current owners as they were.
        /// Vouchers are not touched here.
        /// </summary>
        public async Task<Response<bool>> UpdateBookingAsync(long id, UpdateBookingReqDto request)
        {
            _logger.LogInformation("UpdateBookingAsync Method Running");
            var existingBooking = await _bookingRepository.TableNoTracking.FirstOrDefaultAsync(b => b.Id == id);
            
            if (existingBooking == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Check if booking number is being changed and if it conflicts with another booking
            if (existingBooking.BookingNo != request.BookingNo)
            {
                // Excluding the booking's own Id means keeping the current number can never
                // conflict with itself; the query runs only when the number changes.
                var bookingWithSameNumber = await _bookingRepository.TableNoTracking
                    .FirstOrDefaultAsync(b => b.BookingNo == request.BookingNo && b.Id != id);

                if (bookingWithSameNumber != null)
                {
                    return new Response<bool>
                    {
                        IsSuccess = false,
                        Message = $"Booking with booking number '{request.BookingNo}' already exists.",
                        Result = false
                    };
                }
            }

            // The two-argument Map writes into existingBooking instead of creating a new object;
            // which fields it copies is set by the mapping profile.
            _mapper.Map(request, existingBooking);
            await _bookingRepository.Update(existingBooking);
            await AddOrReplaceOwnershipsAsync(id, request.CustomerIds);
            _logger.LogInformation("UpdateBookingAsync Method Executed");
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        /// <summary>
        /// The lookup comes first so a missing Id returns Not Found instead of reaching Delete.
        /// </summary>
        public async Task<Response<bool>> DeleteBookingAsync(long id)
        {
            _logger.LogInformation("DeleteBookingAsync Method Running");
            var booking = await _bookingRepository.TableNoTracking.FirstOrDefaultAsync(b => b.Id == id);
            if (booking == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            await _bookingRepository.Delete(booking);
            _logger.LogInformation("DeleteBookingAsync Method Executed");
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }

        /// <summary>
        /// Replaces a booking's owners with the given customers, in list order. Unlike the create
        /// and update paths, a null or empty list is refused with a message instead of silently
        /// keeping the old owners. The booking must exist; the customer Ids themselves are not
        /// checked here.
        /// </summary>
        public async Task<Response<bool>> UpdateOwnershipsAsync(long bookingId, IList<long> customerIds)
        {
            var booking = await _bookingRepository.TableNoTracking.FirstOrDefaultAsync(b => b.Id == bookingId);
            if (booking == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            if (customerIds == null || customerIds.Count == 0)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "At least one customer is required for ownership.",
                    Result = false
                };
            }

            await AddOrReplaceOwnershipsAsync(bookingId, customerIds);
            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        /// <summary>
        /// Creates BookingOwnership records for the given booking: first customer = Primary, rest = Joint.
        /// Equal share per owner (100/n). If no customers or roles missing, does nothing.
        /// When bookingId already has ownerships, delete existing then insert
        /// </summary>
        private async Task AddOrReplaceOwnershipsAsync(long bookingId, IList<long>? customerIds)
        {
            // Returning before the delete below is what keeps existing ownerships when a caller
            // passes no customers.
            if (customerIds == null || customerIds.Count == 0)
                return;

            // Get Primary and Joint roles
            var primaryRole = await _ownershipRoleRepository.TableNoTracking
                .FirstOrDefaultAsync(r => r.Name == "Primary");
            var jointRole = await _ownershipRoleRepository.TableNoTracking
                .FirstOrDefaultAsync(r => r.Name == "Joint");

            // Both roles are resolved before anything is deleted, so a missing role leaves the
            // current ownerships in place instead of removing them with nothing to replace them.
            if (primaryRole == null || jointRole == null)
            {
                _logger.LogWarning("OwnershipRole Primary or Joint not found; skipping ownership creation.");
                return;
            }

            // All current rows for the booking are removed, not only those of customers in the new
            // list; nothing is merged, and a customer Id listed twice gets two rows and two
            // shares.
            var existing = await _bookingOwnershipRepository.TableNoTracking
               .Where(o => o.BookingId == bookingId).ToListAsync();
            if (existing.Count > 0)
                await _bookingOwnershipRepository.Delete(existing);

            var totalOwners = customerIds.Count;
            // Equal share: 100 / n (round to 2 decimals; for remainder, add to last)
            decimal baseShare = Math.Round(100m / totalOwners, 2);

            var ownerships = new List<BookingOwnership>();
            for (var i = 0; i < totalOwners; i++)
            {
                // The last owner takes whatever keeps the total at exactly 100: three owners get
                // 33.33, 33.33 and 33.34; six owners get 16.67 five times and 16.65; a single
                // owner gets 100.
                var share = i < totalOwners - 1
                    ? baseShare
                    : 100m - (baseShare * (totalOwners - 1));
                var roleId = i == 0 ? primaryRole.Id : jointRole.Id;
                ownerships.Add(new BookingOwnership
                {
                    BookingId = bookingId,
                    CustomerId = customerIds[i],
                    OwnershipRoleId = roleId,
                    SharePct = share,
                    IsActive = true
                });
            }

            await _bookingOwnershipRepository.Add(ownerships);
        }

        /// <summary>
        /// Generates vouchers for the booking based on payment plan:
        /// - One DownPayment voucher for DownPaymentPercentage of net sale price.
        /// - Installment vouchers (TotalInstallments) for the rest, rounded to nearest 500, spread from InstallmentStartDate by FrequencyUnit.
        /// </summary>
        private async Task GenerateVouchersForBookingAsync(Booking booking)
        {
            // Looked up by the booking's PaymentPlanId; with no matching plan no vouchers are
            // made, not even the down payment.
            var plan = await _paymentPlanConfigRepository.TableNoTracking
                .FirstOrDefaultAsync(p => p.Id == booking.PaymentPlanId);
            if (plan == null)
            {
                _logger.LogWarning("Payment plan {PaymentPlanId} not found for booking {BookingId}; skipping voucher generation.", booking.PaymentPlanId, booking.Id);
                return;
            }

            var unpaidStatus = await _voucherStatusRepository.TableNoTracking
                .FirstOrDefaultAsync(s => s.Name == VoucherStatusUnpaid);
            var downPaymentType = await _voucherTypeRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Name == VoucherTypeDownPayment);
            var installmentType = await _voucherTypeRepository.TableNoTracking
                .FirstOrDefaultAsync(t => t.Name == VoucherTypeInstallment);

            if (unpaidStatus == null || downPaymentType == null || installmentType == null)
            {
                _logger.LogWarning("VoucherStatus 'Unpaid' or VoucherType 'DownPayment'/'Installment' not found; skipping voucher generation.");
                return;
            }

            // With a net sale price of 1,000,000 and a 25 percent down payment, the down payment
            // is 250,000 and remaining is 750,000; twelve installments then get 62,500 each,
            // already a multiple of 500. A missing percentage counts as 0, giving a zero down
            // payment voucher and the whole price in installments.
            var netSalePrice = booking.NetSalePrice;
            var downPaymentPct = plan.DownPaymentPercentage ?? 0;
            var downPaymentAmount = Math.Round(netSalePrice * downPaymentPct / 100m, 2);
            var remaining = netSalePrice - downPaymentAmount;
            // A negative installment count is treated as zero, which leaves only the down payment
            // voucher.
            var totalInstallments = Math.Max(0, plan.TotalInstallments);
            var monthsPerPeriod = GetMonthsPerPeriod(plan.FrequencyUnit);

            // Issue date is today's UTC date with no time part; the down payment falls due on
            // InstallmentStartDate itself and each installment a whole number of periods after it.
            var issueDate = DateTime.UtcNow.Date;
            var downPaymentDueDate = booking.InstallmentStartDate.Date;
            var vouchers = new List<Voucher>();
            var seqNo = 1;

            // 1. Down payment voucher
            vouchers.Add(new Voucher
            {
                VoucherNo = $"{booking.BookingNo}-{seqNo}",
                SeqNo = seqNo,
                IssueDate = issueDate,
                DueDate = downPaymentDueDate,
                Amount = downPaymentAmount,
                VoucherTypeId = downPaymentType.Id,
                VoucherStatusId = unpaidStatus.Id,
                BookingId = booking.Id
            });
            // Sequence 1 belongs to the down payment, so the first installment is sequence 2 and
            // its voucher number ends in -2.
            seqNo++;

            // Skipped when the plan has no installments or the down payment covers the whole
            // price; a percentage above 100 makes remaining negative and skips it the same way.
            if (totalInstallments > 0 && remaining > 0)
            {
                // Decimal division keeps the fraction, so 100,000 over 3 gives 33,333.33 and
                // onward; every installment starts from this same raw value.
                var rawPerInstallment = remaining / totalInstallments;
                var amounts = new List<decimal>();
                for (var i = 0; i < totalInstallments; i++)
                {
                    // Dividing by 500, rounding half away from zero and multiplying back gives the
                    // nearest multiple of 500: 33,333.33 / 500 is 66.67, rounded to 67, giving
                    // 33,500. A raw share below 250 rounds to 0, and exactly 250 rounds up to 500.
                    var rounded = Math.Round(rawPerInstallment / InstallmentRoundTo, 0, MidpointRounding.AwayFromZero) * InstallmentRoundTo;
                    amounts.Add(Math.Max(0, rounded));
                }

                var sumRounded = amounts.Sum();
                // The gap between the rounded total and the remaining balance goes onto the last
                // installment, so the amounts sum to the remaining balance. Continuing the
                // example, 3 × 33,500 = 100,500, the difference is −500, and the last installment
                // becomes 33,000. A shortfall larger than the last installment takes it to zero
                // and the rest comes off the ones before it.
                var roundingDiff = remaining - sumRounded;
                // The walk starts at the last installment and stops once the gap is used up; each
                // step moves an amount by the gap but never below zero and subtracts only what it
                // actually applied. For instance 1,000 over three installments rounds to 500 each,
                // a gap of −500 that zeroes the last one. A positive gap lands whole on the last
                // amount: 600 over three rounds to 0 each, so the last becomes 600.
                for (var i = amounts.Count - 1; i >= 0 && roundingDiff != 0; i--)
                {
                    var adjusted = Math.Max(0, amounts[i] + roundingDiff);
                    roundingDiff -= adjusted - amounts[i];
                    amounts[i] = adjusted;
                }

                for (var i = 0; i < amounts.Count; i++)
                {
                    var amount = amounts[i];
                    // Installments brought to zero get no voucher, but due dates still use the
                    // index, so in the 1,000 example the two vouchers fall due one and two periods
                    // after the start, and sequence numbers stay contiguous because seqNo only
                    // advances when a voucher is added.
                    if (amount <= 0) continue;
                    // Each date is computed from the down payment date rather than from the
                    // previous installment, so quarterly with four installments gives 3, 6, 9 and
                    // 12 months later. AddMonths clamps to the end of a shorter month, so a 31
                    // January start gives 30 April for the first quarter without shifting later
                    // dates.
                    var dueDate = downPaymentDueDate.AddMonths((i + 1) * monthsPerPeriod);
                    vouchers.Add(new Voucher
                    {
                        VoucherNo = $"{booking.BookingNo}-{seqNo}",
                        SeqNo = seqNo,
                        IssueDate = issueDate,
                        DueDate = dueDate,
                        Amount = amount,
                        VoucherTypeId = installmentType.Id,
                        VoucherStatusId = unpaidStatus.Id,
                        BookingId = booking.Id
                    });
                    seqNo++;
                }
            }

            if (vouchers.Count > 0)
                await _voucherRepository.Add(vouchers);
        }

        /// <summary>
        /// Maps a plan's frequency text to months per period, ignoring case and surrounding spaces:
        /// Quarter or Quarterly gives 3, Biannual or Biannually 6, Year or Annually 12. Null, blank
        /// and any other text, including spellings such as Yearly or Monthly, give 1.
        /// </summary>
        private static int GetMonthsPerPeriod(string? frequencyUnit)
        {
            if (string.IsNullOrWhiteSpace(frequencyUnit))
                return 1;
            var u = frequencyUnit.Trim();
            if (u.Equals("Quarter", StringComparison.OrdinalIgnoreCase) || u.Equals("Quarterly", StringComparison.OrdinalIgnoreCase))
                return 3;
            if (u.Equals("Year", StringComparison.OrdinalIgnoreCase) || u.Equals("Annually", StringComparison.OrdinalIgnoreCase))
                return 12;
            if (u.Equals("Biannual", StringComparison.OrdinalIgnoreCase) || u.Equals("Biannually", StringComparison.OrdinalIgnoreCase))
                return 6;
            return 1; // Month
        }

        /// <summary>
        /// Shared flattening for the list, the listing report and the detail form. It expects
        /// vouchers with their status, ownerships with customer and role, and the plot file with
        /// its rule navigations loaded, and treats any null navigation as absent. Paid totals use
        /// each voucher's Amount only; Discount and Penalty are copied but not added into any sum.
        /// </summary>
        private static GetBookingListResDto MapBookingToListDto(Booking b)
        {
            // Vouchers without SeqNo sort after numbered ones, ties broken by due date.
            var vouchers = (b.Vouchers ?? new List<Voucher>())
                .OrderBy(v => v.SeqNo ?? int.MaxValue)
                .ThenBy(v => v.DueDate)
                .Select(v => new BookingVoucherItemDto
                {
                    Id = v.Id,
                    VoucherNo = v.VoucherNo,
                    SeqNo = v.SeqNo,
                    DueDate = v.DueDate,
                    Amount = v.Amount,
                    Discount = v.Discount,
                    Penalty = v.Penalty,
                    VoucherStatusId = v.VoucherStatusId,
                    VoucherStatusName = v.VoucherStatus?.Name ?? string.Empty,
                    IsPaid = ((v.VoucherStatus?.Name ?? string.Empty).Contains("Paid", StringComparison.OrdinalIgnoreCase) &&
                              !(v.VoucherStatus?.Name ?? string.Empty).Contains("Unpaid", StringComparison.OrdinalIgnoreCase)) ||
                             (v.VoucherStatus?.Name ?? string.Empty).Contains("Cleared", StringComparison.OrdinalIgnoreCase)
                })
                .ToList();

            // IsPaid is decided from status text: a name containing Paid but not Unpaid, or
            // containing Cleared, counts as paid. So Paid and Partially Paid count as paid, Unpaid
            // does not, and a voucher whose status was not loaded is unpaid.
            var paidVouchers = vouchers.Where(v => v.IsPaid).ToList();
            var unpaidVouchers = vouchers.Where(v => !v.IsPaid).ToList();
            // Every voucher lands in exactly one group, so TotalDue always equals TotalPaid plus
            // TotalUnpaid.
            var totalDue = vouchers.Sum(v => v.Amount);
            var totalPaid = paidVouchers.Sum(v => v.Amount);
            var totalUnpaid = unpaidVouchers.Sum(v => v.Amount);

            // Sorted by OwnershipRoleId ascending; the first row fills the single Customer column,
            // which is the Primary owner only when the Primary role has the lower Id.
            var ownerships = (b.Ownerships ?? new List<BookingOwnership>()).OrderBy(o => o.OwnershipRoleId).ToList();
            var firstOwnership = ownerships.FirstOrDefault();

            var plotFileDetail = b.PlotFile != null ? MapPlotFileDetail(b.PlotFile) : null;
            // A missing FrequencyUnit is shown as Month, the same one-month period
            // GetMonthsPerPeriod uses for a null value.
            var paymentPlanDetail = b.PaymentPlan != null
                ? new BookingPaymentPlanDetailDto
                {
                    Id = b.PaymentPlan.Id,
                    Code = b.PaymentPlan.Code,
                    Name = b.PaymentPlan.Name,
                    Description = b.PaymentPlan.Description,
                    YearsDuration = b.PaymentPlan.YearsDuration,
                    TotalInstallments = b.PaymentPlan.TotalInstallments,
                    FrequencyUnit = b.PaymentPlan.FrequencyUnit ?? "Month",
                    SplitDownPayment = b.PaymentPlan.SplitDownPayment
                }
                : null;

            // Booking, Plan, Customer, Location and PaidUnpaid are column-shaped copies of values
            // also held in the detail fields; PaidUnpaid repeats the PaidUnpaidSummary totals and
            // adds the start month as an English month abbreviation and four-digit year regardless
            // of the current culture.
            return new GetBookingListResDto
            {
                Id = b.Id,
                BookingNo = b.BookingNo,
                BookingDate = b.BookingDate,
                InstallmentStartDate = b.InstallmentStartDate,
                NetSalePrice = b.NetSalePrice,
                BookingStatusId = b.BookingStatusId,
                BookingStatusName = b.BookingStatus?.Name,
                DealerId = b.DealerId,
                DealerName = b.Dealer != null ? (b.Dealer.FirstName + " " + b.Dealer.LastName).Trim() : null,
                PlotFileId = b.PlotFileId,
                PlotFileApplicationFormNo = b.PlotFile?.ApplicationFormNo,
                PaymentPlanId = b.PaymentPlanId,
                PaymentPlanName = b.PaymentPlan?.Name,
                IsActive = b.IsActive,
                CreatedDate = b.CreatedDate,
                CreatedBy = b.CreatedBy,
                ModifiedDate = b.ModifiedDate,
                ModifiedBy = b.ModifiedBy,
                Booking = new BookingListBookingColumnDto
                {
                    BookingNo = b.BookingNo,
                    BookingDate = b.BookingDate
                },
                Plan = paymentPlanDetail == null ? null : new BookingListPlanColumnDto
                {
                    Name = paymentPlanDetail.Name,
                    FrequencyUnit = paymentPlanDetail.FrequencyUnit,
                    YearsDuration = paymentPlanDetail.YearsDuration
                },
                Customer = firstOwnership == null ? null : new BookingListCustomerColumnDto
                {
                    CustomerName = firstOwnership.Customer != null ? (firstOwnership.Customer.FirstName + " " + firstOwnership.Customer.LastName).Trim() : null,
                    CNIC = firstOwnership.Customer?.CNIC,
                    OwnershipRoleName = firstOwnership.Role?.Name
                },
                Location = plotFileDetail == null ? null : new BookingListLocationColumnDto
                {
                    BlockName = plotFileDetail.BlockName,
                    PlotSizeName = plotFileDetail.PlotSizeName
                },
                Pricing = plotFileDetail?.Pricing,
                PaidUnpaid = new BookingListPaidUnpaidColumnDto
                {
                    TotalDue = totalDue,
                    TotalPaid = totalPaid,
                    TotalUnpaid = totalUnpaid,
                    PaidCount = paidVouchers.Count,
                    UnpaidCount = unpaidVouchers.Count,
                    InstallmentStartDateMonthYear = b.InstallmentStartDate.ToString("MMM yyyy", System.Globalization.CultureInfo.InvariantCulture)
                },
                Customers = ownerships.Select(o => new BookingCustomerOwnershipDto
                {
                    CustomerId = o.CustomerId,
                    CustomerName = o.Customer != null ? (o.Customer.FirstName + " " + o.Customer.LastName).Trim() : null,
                    CNIC = o.Customer?.CNIC,
                    Email = o.Customer?.Email,
                    SharePct = o.SharePct,
                    OwnershipRoleId = o.OwnershipRoleId,
                    OwnershipRoleName = o.Role?.Name,
                    IsActive = o.IsActive
                }).ToList(),
                PlotFileDetails = plotFileDetail,
                PaymentPlanDetails = paymentPlanDetail,
                Vouchers = vouchers,
                PaidUnpaidSummary = new BookingPaidUnpaidSummaryDto
                {
                    TotalDue = totalDue,
                    TotalPaid = totalPaid,
                    TotalUnpaid = totalUnpaid,
                    PaidCount = paidVouchers.Count,
                    UnpaidCount = unpaidVouchers.Count
                }
            };
        }

        /// <summary>
        /// Returns null only for a null plot file; otherwise it combines recomputed pricing with
        /// block, street and size names. Features whose FeatureType is null or not loaded are left
        /// out of the attached list.
        /// </summary>
        private static BookingPlotFileDetailDto? MapPlotFileDetail(PlotFile pf)
        {
            if (pf == null) return null;
            var pricing = MapPlotFilePricing(pf);
            var attachedFeatures = (pf.PlotFeatures ?? new List<PlotFeatures>())
                .Where(f => f.FeatureType != null)
                .Select(f => new PlotFileFeatureTypeItemDto { Id = f.FeatureType!.Id, Code = f.FeatureType.Code, Name = f.FeatureType.Name })
                .ToList();
            return new BookingPlotFileDetailDto
            {
                Id = pf.Id,
                ApplicationFormNo = pf.ApplicationFormNo,
                BlockName = pf.BlockStreet?.Block?.Name,
                StreetName = pf.BlockStreet?.Name,
                PlotSizeId = pf.PlotSizeId,
                PlotSizeName = pf.PlotSize?.Name,
                PlotSizeMarla = pf.PlotSize?.Marla,
                PlotSizeSqYd = pf.PlotSize?.SqYd,
                PlotSizeSqFt = pf.PlotSize?.SqFt,
                Pricing = pricing,
                AttachedFeatureTypes = attachedFeatures
            };
        }

        /// <summary>
        /// Computes a plot's current price from rules rather than from stored booking values. The
        /// base price prefers the plot file's own BasePriceRule, then the first active rule on its
        /// plot size for the same use type, then 0. Each feature adds the first active premium rule
        /// that applies to the plot's use type or to all use types; a feature without such a rule
        /// adds nothing.
        /// </summary>
        private static PlotFileListPricingDto MapPlotFilePricing(PlotFile s)
        {
            var basePriceRule = s.BasePriceRule;
            var basePrice = basePriceRule?.BasePrice ??
                s.PlotSize?.BasePriceRules?.FirstOrDefault(r => r.IsActive && r.PlotUseTypeId == s.PlotUseTypeId)?.BasePrice ?? 0;
            var featurePrices = new List<PlotFeaturePriceItemDto>();
            if (s.PlotFeatures != null)
            {
                foreach (var pf in s.PlotFeatures)
                {
                    var rule = pf.FeatureType?.PremiumRules?.FirstOrDefault(r => r.IsActive &&
                        (!r.AppliesToPlotUseTypeId.HasValue || r.AppliesToPlotUseTypeId.Value == s.PlotUseTypeId));
                    if (rule == null) continue;
                    // A mode whose name contains Percent takes that share of the base price; any
                    // other mode adds the value as a flat amount. With a base of 2,000,000, a
                    // percent rule of 10 adds 200,000 and a flat rule of 50,000 adds 50,000, for a
                    // total price of 2,250,000.
                    var amount = (rule.PremiumMode?.Name?.Contains("Percent", StringComparison.OrdinalIgnoreCase) == true)
                        ? basePrice * (rule.Value / 100m)
                        : rule.Value;
                    featurePrices.Add(new PlotFeaturePriceItemDto
                    {
                        FeatureTypeId = pf.FeatureTypeId,
                        FeatureTypeName = pf.FeatureType?.Name,
                        PremiumValue = amount
                    });
                }
            }
            var totalPremiumAmount = featurePrices.Sum(x => x.PremiumValue);
            return new PlotFileListPricingDto
            {
                BasePrice = basePrice,
                FeaturePrices = featurePrices,
                TotalPremiumAmount = totalPremiumAmount,
                TotalPrice = basePrice + totalPremiumAmount
            };
        }
    }
}
