/*
 * Returns the financial module's active reference rows as lists of id and display-name pairs, each
 * list wrapped in a success Response. Every public method follows the same path: it reads one
 * injected repository, keeps rows whose IsActive is true, sorts them, shapes each row into
 * FmsLookupItemDto inside the query, then materialises the list asynchronously. Ten methods shape
 * rows through the AutoMapper map and sort by Name. The GL account method builds its label by hand
 * and sorts by account code. The methods share only the injected dependencies and keep nothing
 * between calls, so they can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.Lookups.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Fms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Fms.Services.Lookups
{
    /// <summary>
    /// Keeps no cache or per-call state of its own, so each call issues its own query and reflects
    /// whatever the repository returns at that moment.
    /// </summary>
    public class FmsLookupService : IFmsLookupService
    {
        /// <summary>
        /// Each repository field is read by exactly one Get method, and its entity type decides
        /// which rows that method lists.
        /// </summary>
        private readonly IRepository<BankAccountType> _bankAccountTypeRepo;
        private readonly IRepository<PaymentStatus> _paymentStatusRepo;
        private readonly IRepository<PaymentInstrumentMethod> _paymentInstrumentMethodRepo;
        private readonly IRepository<PaymentClearingStatus> _paymentClearingStatusRepo;
        private readonly IRepository<GlAccountType> _glAccountTypeRepo;
        private readonly IRepository<GlPeriodStatus> _glPeriodStatusRepo;
        private readonly IRepository<GlJournalSourceType> _glJournalSourceTypeRepo;
        private readonly IRepository<GlJournalStatus> _glJournalStatusRepo;
        private readonly IRepository<PaymentMethod> _paymentMethodRepo;
        private readonly IRepository<BankAccount> _bankAccountRepo;
        /// <summary>
        /// Read only by GetGlAccountsAsync, which needs AccountCode and AccountName rather than a
        /// single Name member.
        /// </summary>
        private readonly IRepository<GlAccount> _glAccountRepo;
        private readonly ILogger<FmsLookupService> _logger;
        /// <summary>
        /// Supplies the configuration ProjectTo uses to turn each entity-to-DTO map into a query
        /// projection; GetGlAccountsAsync does not use it.
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// Arguments are stored without null checks, so a null dependency is accepted here and
        /// fails only when a method first uses that field.
        /// </summary>
        public FmsLookupService(
            IRepository<BankAccountType> bankAccountTypeRepo,
            IRepository<PaymentStatus> paymentStatusRepo,
            IRepository<PaymentInstrumentMethod> paymentInstrumentMethodRepo,
            IRepository<PaymentClearingStatus> paymentClearingStatusRepo,
            IRepository<GlAccountType> glAccountTypeRepo,
            IRepository<GlPeriodStatus> glPeriodStatusRepo,
            IRepository<GlJournalSourceType> glJournalSourceTypeRepo,
            IRepository<GlJournalStatus> glJournalStatusRepo,
            IRepository<PaymentMethod> paymentMethodRepo,
            IRepository<BankAccount> bankAccountRepo,
            IRepository<GlAccount> glAccountRepo,
            ILogger<FmsLookupService> logger,
            IMapper mapper)
        {
            _bankAccountTypeRepo = bankAccountTypeRepo;
            _paymentStatusRepo = paymentStatusRepo;
            _paymentInstrumentMethodRepo = paymentInstrumentMethodRepo;
            _paymentClearingStatusRepo = paymentClearingStatusRepo;
            _glAccountTypeRepo = glAccountTypeRepo;
            _glPeriodStatusRepo = glPeriodStatusRepo;
            _glJournalSourceTypeRepo = glJournalSourceTypeRepo;
            _glJournalStatusRepo = glJournalStatusRepo;
            _paymentMethodRepo = paymentMethodRepo;
            _bankAccountRepo = bankAccountRepo;
            _glAccountRepo = glAccountRepo;
            _logger = logger;
            _mapper = mapper;
        }

        public async Task<Response<List<FmsLookupItemDto>>> GetBankAccountTypesAsync()
        {
            // The template keeps MethodName and Message as separate structured properties, so log
            // queries can filter by method name.
            _logger.LogInformation("{MethodName} {Message}", nameof(GetBankAccountTypesAsync), "Method Running");

            // Where and OrderBy run on the entity before ProjectTo because the DTO has no IsActive
            // member, and x after the projection would be a FmsLookupItemDto. ProjectTo needs a
            // map from BankAccountType to FmsLookupItemDto in the AutoMapper configuration;
            // without one, AutoMapper throws when the query is built.
            var result = await _bankAccountTypeRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            // There is no catch in this method, so a failing query sends its exception straight to
            // the caller and this entry is never written.
            _logger.LogInformation("{MethodName} {Message}", nameof(GetBankAccountTypesAsync), "Method Executed");

            // IsSuccess is true on every return, including an empty list when no active rows
            // exist; a failure never produces a Response from this method.
            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Same steps as GetBankAccountTypesAsync against PaymentStatus rows, relying on that
        /// entity's own AutoMapper map for Id and Name.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetPaymentStatusesAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetPaymentStatusesAsync), "Method Running");

            // Inactive statuses are excluded, so callers see only the values whose IsActive flag
            // is currently set.
            var result = await _paymentStatusRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetPaymentStatusesAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Reads PaymentInstrumentMethod rows; OrderBy is translated into the database query, so
        /// the order follows the database collation rather than .NET string comparison.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetPaymentInstrumentMethodsAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetPaymentInstrumentMethodsAsync), "Method Running");

            var result = await _paymentInstrumentMethodRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetPaymentInstrumentMethodsAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Reads PaymentClearingStatus rows; no secondary sort key is given, so two rows with the
        /// same Name have no guaranteed relative order.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetPaymentClearingStatusesAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetPaymentClearingStatusesAsync), "Method Running");

            var result = await _paymentClearingStatusRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetPaymentClearingStatusesAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Reads GlAccountType rows; Id and Name are filled from whatever members the AutoMapper
        /// map assigns for this entity.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetGlAccountTypesAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlAccountTypesAsync), "Method Running");

            var result = await _glAccountTypeRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlAccountTypesAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Reads GlPeriodStatus rows; nothing is paged, so every active row is loaded into the list
        /// in one round trip.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetGlPeriodStatusesAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlPeriodStatusesAsync), "Method Running");

            var result = await _glPeriodStatusRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlPeriodStatusesAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Reads GlJournalSourceType rows with the same filter, sort and projection as the other
        /// lookups.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetGlJournalSourceTypesAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlJournalSourceTypesAsync), "Method Running");

            // The chain only describes the query; it runs against the database when ToListAsync is
            // awaited.
            var result = await _glJournalSourceTypeRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlJournalSourceTypesAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Reads GlJournalStatus rows, a list kept separate from the period statuses through its
        /// own repository.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetGlJournalStatusesAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlJournalStatusesAsync), "Method Running");

            var result = await _glJournalStatusRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlJournalStatusesAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Reads PaymentMethod rows, which are separate from PaymentInstrumentMethod and have their
        /// own repository and method.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetPaymentMethodsAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetPaymentMethodsAsync), "Method Running");

            var result = await _paymentMethodRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetPaymentMethodsAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<List<FmsLookupItemDto>>> GetBankAccountsAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetBankAccountsAsync), "Method Running");

            // The projection selects only the members the map needs, so the other BankAccount
            // columns are not read for this list.
            var result = await _bankAccountRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.Name)
                .ProjectTo<FmsLookupItemDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetBankAccountsAsync), "Method Executed");

            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Builds the DTO by hand instead of using ProjectTo so that two columns can be joined into
        /// one Name.
        /// </summary>
        public async Task<Response<List<FmsLookupItemDto>>> GetGlAccountsAsync()
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlAccountsAsync), "Method Running");

            // Sorting uses AccountCode rather than the built label, so the order follows the
            // codes. The concatenation sits inside the Select expression and becomes part of the
            // query instead of running after loading. For AccountCode "1000" and AccountName
            // "Cash", the item's Name reads "1000 - Cash".
            var result = await _glAccountRepo.TableNoTracking
                .Where(x => x.IsActive)
                .OrderBy(x => x.AccountCode)
                .Select(x => new FmsLookupItemDto
                {
                    Id = x.Id,
                    Name = x.AccountCode + " - " + x.AccountName
                })
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetGlAccountsAsync), "Method Executed");

            // Wrapped the same way as the other lookups, so callers can treat every list from this
            // service alike.
            return new Response<List<FmsLookupItemDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }
    }
}
