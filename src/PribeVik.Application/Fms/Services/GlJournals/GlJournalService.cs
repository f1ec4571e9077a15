/*
 * Creates, reads, lists, updates and deletes general ledger journals, each made of a header record
 * and a set of line records kept in two repositories. Headers pass through AutoMapper between the
 * DTOs and the entity, while lines are copied field by field in both directions. Create and update
 * write the header first and then the lines, which carry the header key; delete runs the other
 * way, removing lines before the header. Every method returns a Response wrapper, and the lookups
 * by key report a missing journal as IsSuccess false with "Not Found" rather than throwing.
 */
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Fms.Interfaces;
using PribeVik.Application.Fms.Services.GlJournals.Dtos;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Fms;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Fms.Services.GlJournals
{
    public class GlJournalService : IGlJournalService
    {
        /// <summary>
        /// Journal headers; lines are held apart in _lineRepository and linked to a header by
        /// JournalId.
        /// </summary>
        private readonly IRepository<GlJournal> _repository;
        private readonly IRepository<GlJournalLine> _lineRepository;
        private readonly ILogger<GlJournalService> _logger;
        private readonly IMapper _mapper;

        public GlJournalService(
            IRepository<GlJournal> repository,
            IRepository<GlJournalLine> lineRepository,
            ILogger<GlJournalService> logger,
            IMapper mapper)
        {
            _repository = repository;
            _lineRepository = lineRepository;
            _logger = logger;
            _mapper = mapper;
        }

        public async Task<Response<CreateGlJournalResDto>> CreateAsync(CreateGlJournalReqDto request)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(CreateAsync), "Method Running");
            var entity = _mapper.Map<GlJournal>(request);
            // entity.Id is read after this call, so the lines below depend on Add having given the
            // header its key.
            await _repository.Add(entity);

            // A null or empty Lines list creates a header with no lines.
            if (request.Lines != null && request.Lines.Count > 0)
            {
                foreach (var lineDto in request.Lines)
                {
                    // Any Id on the incoming line is ignored; each line is new and bound to the
                    // header just added.
                    var line = new GlJournalLine
                    {
                        JournalId = entity.Id,
                        AccountId = lineDto.AccountId,
                        PartyId = lineDto.PartyId,
                        Debit = lineDto.Debit,
                        Credit = lineDto.Credit,
                        Description = lineDto.Description
                    };
                    await _lineRepository.Add(line);
                }
            }

            _logger.LogInformation("{MethodName} {Message} Id: {Id}", nameof(CreateAsync), "Method Executed", entity.Id);
            // The result is mapped from the stored entity, so it carries its key and JournalNo.
            return new Response<CreateGlJournalResDto>()
            {
                IsSuccess = true,
                Message = "Created Successfully",
                Result = _mapper.Map<CreateGlJournalResDto>(entity)
            };
        }

        public async Task<Response<GetGlJournalResDto>> GetByIdAsync(long id)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetByIdAsync), "Method Running");
            // Loads source type, status, period and lines in one read, without tracking, since the
            // entity is only mapped for output.
            var entity = await _repository.TableNoTracking
                .Include(x => x.GlJournalSourceType)
                .Include(x => x.GlJournalStatus)
                .Include(x => x.Period)
                .Include(x => x.Lines)
                .FirstOrDefaultAsync(x => x.Id == id);

            if (entity == null)
            {
                // A missing key is reported in the response rather than thrown, with a null
                // Result.
                return new Response<GetGlJournalResDto>()
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            // The mapped result is then patched with values read from the related records, each
            // staying null when its relation is absent.
            var result = _mapper.Map<GetGlJournalResDto>(entity);
            result.GlJournalSourceTypeName = entity.GlJournalSourceType?.Name;
            result.GlJournalStatusName = entity.GlJournalStatus?.Name;
            // Formats the period as its start and end date, each yyyy-MM-dd, separated by " - ";
            // null when no period is loaded.
            result.PeriodDisplay = entity.Period != null ? $"{entity.Period.StartDate:yyyy-MM-dd} - {entity.Period.EndDate:yyyy-MM-dd}" : null;
            // Lines are copied field by field, keeping each stored line's Id; if Lines is null the
            // result's Lines is null too.
            result.Lines = entity.Lines?.Select(l => new GlJournalLineDto
            {
                Id = l.Id,
                AccountId = l.AccountId,
                PartyId = l.PartyId,
                Debit = l.Debit,
                Credit = l.Credit,
                Description = l.Description
            }).ToList();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetByIdAsync), "Method Executed");
            return new Response<GetGlJournalResDto>()
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        public async Task<Response<ResponseListDto<GetGlJournalListResDto>>> GetListAsync(GetGlJournalListReqDto request)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(GetListAsync), "Method Running");
            // Known column names pass through as is, any other non-null value is also kept, and
            // only a null SortBy falls back to "Id"; for example null becomes "Id" while
            // "JournalDate" stays "JournalDate".
            request.SortBy = request.SortBy switch
            {
                "JournalNo" => "JournalNo",
                "JournalDate" => "JournalDate",
                "IsActive" => "IsActive",
                _ => request.SortBy ?? "Id"
            };

            // Each filter applies only when its request value is set, so an empty request returns
            // all journals; Keyword is a substring match on JournalNo and the two date bounds are
            // inclusive.
            var query = _repository.TableNoTracking
                .Include(x => x.GlJournalSourceType)
                .Include(x => x.GlJournalStatus)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword),
                    x => x.JournalNo.Contains(request.Keyword))
                .WhereIf(request.IsActive.HasValue,
                    x => x.IsActive == request.IsActive.Value)
                .WhereIf(request.PeriodId.HasValue,
                    x => x.PeriodId == request.PeriodId.Value)
                .WhereIf(request.JournalDateFrom.HasValue,
                    x => x.JournalDate >= request.JournalDateFrom.Value)
                .WhereIf(request.JournalDateTo.HasValue,
                    x => x.JournalDate <= request.JournalDateTo.Value);

            // Counted before ordering and paging, so totalCount is every matching journal, not
            // just this page.
            var totalCount = await query.CountAsync();
            // SortOrder is passed negated to OrderByIf, then PageBy takes one page of the sorted
            // rows; the projection reads the related names, giving null when a relation is
            // missing.
            var items = await query
                .OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder)
                .PageBy(request.PageNumber, request.PageSize)
                .Select(x => new GetGlJournalListResDto
                {
                    Id = x.Id,
                    JournalNo = x.JournalNo,
                    JournalDate = x.JournalDate,
                    GlJournalSourceTypeName = x.GlJournalSourceType != null ? x.GlJournalSourceType.Name : null,
                    GlJournalStatusName = x.GlJournalStatus != null ? x.GlJournalStatus.Name : null,
                    IsActive = x.IsActive
                })
                .ToListAsync();

            _logger.LogInformation("{MethodName} {Message}", nameof(GetListAsync), "Method Executed");
            // Pagination info is built from the requested page number and size together with the
            // full filtered count.
            return new Response<ResponseListDto<GetGlJournalListResDto>>()
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = new ResponseListDto<GetGlJournalListResDto>
                {
                    Items = items,
                    PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalCount, request.PageSize)
                }
            };
        }

        public async Task<Response<bool>> UpdateAsync(long id, UpdateGlJournalReqDto request)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(UpdateAsync), "Method Running");
            // Read without tracking; the changed copy is handed back to Update below.
            var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
            if (entity == null)
            {
                return new Response<bool>()
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Copies the request's header fields over the loaded entity before it is saved.
            _mapper.Map(request, entity);
            await _repository.Update(entity);

            // Lines are replaced wholesale: every stored line of the journal is deleted, then the
            // request's lines are added as new rows, so line Ids change on each update.
            var existingLines = await _lineRepository.TableNoTracking.Where(x => x.JournalId == id).ToListAsync();
            foreach (var line in existingLines)
            {
                await _lineRepository.Delete(line);
            }

            // A null or empty Lines list leaves the journal with no lines, since the old ones are
            // already gone.
            if (request.Lines != null && request.Lines.Count > 0)
            {
                foreach (var lineDto in request.Lines)
                {
                    // New lines take the id from the method argument, not any id from the request
                    // body.
                    var line = new GlJournalLine
                    {
                        JournalId = id,
                        AccountId = lineDto.AccountId,
                        PartyId = lineDto.PartyId,
                        Debit = lineDto.Debit,
                        Credit = lineDto.Credit,
                        Description = lineDto.Description
                    };
                    await _lineRepository.Add(line);
                }
            }

            _logger.LogInformation("{MethodName} {Message}", nameof(UpdateAsync), "Method Executed");
            return new Response<bool>()
            {
                IsSuccess = true,
                Message = "Updated Successfully",
                Result = true
            };
        }

        public async Task<Response<bool>> DeleteAsync(long id)
        {
            _logger.LogInformation("{MethodName} {Message}", nameof(DeleteAsync), "Method Running");
            // A missing key returns Not Found without deleting anything.
            var entity = await _repository.TableNoTracking.FirstOrDefaultAsync(x => x.Id == id);
            if (entity == null)
            {
                return new Response<bool>()
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Lines go first so no line is left with a JournalId whose header was removed.
            var lines = await _lineRepository.TableNoTracking.Where(x => x.JournalId == id).ToListAsync();
            foreach (var line in lines)
            {
                await _lineRepository.Delete(line);
            }

            // The header is deleted last, once it has no lines.
            await _repository.Delete(entity);

            _logger.LogInformation("{MethodName} {Message}", nameof(DeleteAsync), "Method Executed");
            return new Response<bool>()
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }
    }
}
