/*
 * Returns one page of the current tenant's system log entries as audit log rows. GetAuditLogsAsync
 * builds a single no-tracking query from the request filters, counts the matches, then sorts and
 * pages the query. It loads the names of the users referenced on that page with one extra query.
 * Each log row is mapped to a response object whose status comes from its level and whose
 * ResourceId is read from its Properties JSON. An exception anywhere in the method is logged and
 * returned as a failed response with an empty page.
 */
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Cosmos;
using PribeVik.Domain.Iam.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Linq.Expressions;

namespace PribeVik.Application.Iam.Services.AuditLogs;

public class AuditLogService : IAuditLogService
{
    // ════════ FIELDS ════════
    private readonly IRepository<SystemLog> _systemLogRepository;
    private readonly IRepository<User> _userRepository;
    private readonly ICurrentUserService _currentUserService;
    private readonly ILogger<AuditLogService> _logger;

    // ════════ CONSTRUCTOR ════════
    public AuditLogService(
        IRepository<SystemLog> systemLogRepository,
        IRepository<User> userRepository,
        ICurrentUserService currentUserService,
        ILogger<AuditLogService> logger)
    {
        _systemLogRepository = systemLogRepository;
        _userRepository = userRepository;
        _currentUserService = currentUserService;
        _logger = logger;
    }

    // ════════ PUBLIC METHODS ════════
    public async Task<Response<ResponseListDto<GetAuditLogResponseDto>>> GetAuditLogsAsync(GetAuditLogRequestDto request)
    {
        _logger.LogInformation("GetAuditLogsAsync Method Running");

        try
        {
            // The tenant filter comes first in the query, so the request filters that follow only
            // narrow the current tenant's logs.
            var tenantId = _currentUserService.TenantId;

            // Build the query
            var query = _systemLogRepository.TableNoTracking
                .Where(log => log.TenantId == tenantId)
                .WhereIf(request.UserId.HasValue, log => log.UserId == request.UserId)
                .WhereIf(!string.IsNullOrEmpty(request.Action), log => log.Action != null && log.Action.Contains(request.Action!))
                .WhereIf(!string.IsNullOrEmpty(request.Source), log => log.Source != null && log.Source.Contains(request.Source!))
                .WhereIf(!string.IsNullOrEmpty(request.Level), log => log.Level == request.Level)
                .WhereIf(!string.IsNullOrEmpty(request.IpAddress), log => log.IpAddress != null && log.IpAddress.Contains(request.IpAddress!))
                .WhereIf(request.CreatedFrom.HasValue, log => log.CreatedDate >= request.CreatedFrom!.Value);

            // Handle status filter (custom property not in database)
            if (!string.IsNullOrEmpty(request.Status))
            {
                // Status is compared case-insensitively. A value other than success or failed adds
                // no filter.
                var statusLower = request.Status.ToLower();
                if (statusLower == "success")
                {
                    // Every level other than the three failed ones, Debug included, shows as "success".
                    query = query.Where(log => log.Level != "Error" && log.Level != "Warning" && log.Level != "Critical");
                }
                else if (statusLower == "failed")
                {
                    query = query.Where(log => log.Level == "Error" || log.Level == "Warning" || log.Level == "Critical");
                }
            }

            // Handle keyword search across multiple fields
            if (!string.IsNullOrEmpty(request.Keyword))
            {
                // Both the keyword and the fields are lowercased, so this search ignores case. The
                // Action, Source and IpAddress filters above pass the request text to Contains
                // unchanged, and Level needs an exact match.
                var keyword = request.Keyword.ToLower();
                query = query.Where(log =>
                    (log.Message != null && log.Message.ToLower().Contains(keyword)) ||
                    (log.Action != null && log.Action.ToLower().Contains(keyword)) ||
                    (log.Source != null && log.Source.ToLower().Contains(keyword))
                );
            }
            if(request.CreatedTo.HasValue)
            {
                // This shifts the bound forward by one day minus one tick. A CreatedTo at midnight
                // of a day becomes 23:59:59.9999999 of that same day, so every entry on the end
                // day is included. A CreatedTo that carries a time of day reaches into the next
                // day.
                query = query.Where(log =>
                   log.CreatedDate <= request.CreatedTo!.Value
                       .AddDays(1)
                       .AddTicks(-1)
                );
            }
            // Get paginated results
            var totalRecords = await query.CountAsync();

            // The total was counted before ordering and paging, so it covers every match and not
            // just this page. SortBy is matched case-insensitively, and a null value counts as
            // CreatedDate. When SortOrder is true the sort is ascending, and when it is false it
            // is descending. An unrecognized SortBy ignores SortOrder and sorts newest first.
            query = (request.SortBy ?? "CreatedDate").ToLower() switch
            {
                "createddate" or "timestamp" => request.SortOrder
                    ? query.OrderBy(log => log.CreatedDate)
                    : query.OrderByDescending(log => log.CreatedDate),
                "level" => request.SortOrder
                    ? query.OrderBy(log => log.Level)
                    : query.OrderByDescending(log => log.Level),
                "action" => request.SortOrder
                    ? query.OrderBy(log => log.Action)
                    : query.OrderByDescending(log => log.Action),
                "source" => request.SortOrder
                    ? query.OrderBy(log => log.Source)
                    : query.OrderByDescending(log => log.Source),
                "userid" => request.SortOrder
                    ? query.OrderBy(log => log.UserId)
                    : query.OrderByDescending(log => log.UserId),
                _ => query.OrderByDescending(log => log.CreatedDate)
            };

            // Only the requested page is loaded, so the user lookup below is limited to the users
            // who appear on this page.
            var systemLogs = await query
                .PageBy(request.PageNumber, request.PageSize)
                .ToListAsync();

            // Get user IDs from logs to fetch user details
            var userIds = systemLogs
                .Where(log => log.UserId.HasValue)
                .Select(log => log.UserId!.Value)
                .Distinct()
                .ToList();

            // Fetch users with their names
            var users = new Dictionary<long, string>();
            // When no row on the page has a UserId, the user query is skipped and the dictionary
            // stays empty.
            if (userIds.Any())
            {
                var userRecords = await _userRepository.TableNoTracking
                    .Where(u => userIds.Contains(u.Id))
                    .Select(u => new { u.Id, u.FirstName, u.LastName, u.Email })
                    .ToListAsync();

                foreach (var user in userRecords)
                {
                    // A null name part becomes empty in the interpolation, and Trim removes the
                    // extra space. For example, FirstName "Ana" with a null LastName gives "Ana".
                    // When both parts are empty, the entry falls back to Email, or to "Unknown" if
                    // Email is null.
                    var fullName = $"{user.FirstName} {user.LastName}".Trim();
                    users[user.Id] = string.IsNullOrEmpty(fullName) ? (user.Email ?? "Unknown") : fullName;
                }
            }

            // Map SystemLog to GetAuditLogResponseDto
            var auditLogs = systemLogs.Select(log =>
            {
                // User is null when the log has no UserId or that id was not found among the
                // loaded users. Resource and Source both carry log.Source. Status follows the same
                // split as the status filter: Warning, Error and Critical map to failed, and every
                // other level maps to success.
                var auditLog = new GetAuditLogResponseDto
                {
                    Id = log.Id,
                    UserId = log.UserId,
                    User = log.UserId.HasValue && users.ContainsKey(log.UserId.Value)
                        ? users[log.UserId.Value]
                        : null,
                    Action = log.Action,
                    Resource = log.Source,
                    IpAddress = log.IpAddress,
                    UserAgent = log.UserAgent,
                    Timestamp = log.CreatedDate,
                    Level = log.Level,
                    Source = log.Source,
                    Properties = log.Properties,
                    Exception = log.Exception,
                    Details = log.Message,
                    Status = log.Level switch
                    {
                        "Information" => "success",
                        "Warning" => "failed",
                        "Error" => "failed",
                        "Critical" => "failed",
                        _ => "success"
                    }
                };

                // Extract ResourceId from Properties JSON if available
                if (!string.IsNullOrEmpty(log.Properties))
                {
                    // Any parse failure is swallowed, which leaves ResourceId unset instead of
                    // failing the whole page. This also covers Properties text that is a JSON
                    // array rather than an object.
                    try
                    {
                        var properties = JsonConvert.DeserializeObject<Dictionary<string, object>>(log.Properties);
                        // The key lookup is case-sensitive. A ResourceId whose JSON value is null
                        // gives a null ResourceId.
                        if (properties != null && properties.ContainsKey("ResourceId"))
                        {
                            auditLog.ResourceId = properties["ResourceId"]?.ToString();
                        }
                    }
                    catch
                    {
                        // Ignore JSON parsing errors
                    }
                }

                return auditLog;
            }).ToList();

            // Pagination info is built from the requested page number and size together with the
            // full match count taken before paging.
            var result = new ResponseListDto<GetAuditLogResponseDto>
            {
                Items = auditLogs,
                PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalRecords, request.PageSize)
            };

            _logger.LogInformation("GetAuditLogsAsync Method Executed");
            return new Response<ResponseListDto<GetAuditLogResponseDto>>()
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "GetAuditLogsAsync Error retrieving audit logs");
            // The failure response keeps the same shape as a success: the exception message is in
            // Message, Items is an empty list and the pagination is built with a total of zero.
            return new Response<ResponseListDto<GetAuditLogResponseDto>>()
            {
                IsSuccess = false,
                Message = $"Error retrieving audit logs: {ex.Message}",
                Result = new ResponseListDto<GetAuditLogResponseDto>
                {
                    Items = new List<GetAuditLogResponseDto>(),
                    PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, 0, request.PageSize)
                }
            };
        }
    }
}
