/*
 * Records audit entries as SystemLog documents without making the caller wait. LogAudit fills
 * missing tenant, user, IP and user-agent values from the current user and the HTTP request. It
 * then hands the write to a fire-and-forget task with its own DI scope. LogMethodAudit finds the
 * calling class and method on the stack, serializes an optional payload to capped JSON and passes
 * both to LogAudit.
 */
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Entities.Cosmos;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Reflection;

namespace PribeVik.Application.Common.Services.Audit
{
    /// <summary>
    /// Service for logging audit trail events to Cosmos DB
    /// </summary>
    public class AuditService : IAuditService
    {
        /// <summary>
        /// Opens a fresh scope for each background write, so the task does not depend on
        /// request-scoped services that may be disposed first.
        /// </summary>
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly ILogger<AuditService> _logger;
        private readonly ICurrentUserService _currentUserService;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public AuditService(IServiceScopeFactory serviceScopeFactory, ILogger<AuditService> logger,
            ICurrentUserService currentUserService, IHttpContextAccessor httpContextAccessor)
        {
            _serviceScopeFactory = serviceScopeFactory;
            _logger = logger;
            _currentUserService = currentUserService;
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Returns at once. The record is written later on a thread-pool task, and any failure
        /// there is only logged, never reported to the caller.
        /// </summary>
        public void LogAudit(string level, string message, string? action = null, string? source = null, 
            long? userId = null, long? tenantId = null, string? properties = null, 
            string? ipAddress = null, string? userAgent = null, string? exception = null)
        {
            // Use provided values or fall back to current user service
            var finalTenantId = tenantId ?? _currentUserService.TenantId;
            // The fallbacks are read here on the calling thread, so they are captured while the
            // request is still in progress.
            var finalUserId = userId ?? _currentUserService.UserId;
            var finalIpAddress = ipAddress ?? GetClientIpAddress();
            var finalUserAgent = userAgent ?? GetUserAgent();

            // Fire-and-forget background task for performance
            Task.Run(async () =>
            {
                // The scope and the services taken from it live until this task finishes; the
                // catch block reuses it for its logger.
                using var scope = _serviceScopeFactory.CreateScope();
                try
                {
                    var repository = scope.ServiceProvider.GetRequiredService<IRepository<SystemLog>>();
                    
                    // Set up current user service in the scope to prevent user ID issues
                    var scopedCurrentUserService = scope.ServiceProvider.GetRequiredService<ICurrentUserService>();
                    var logger = scope.ServiceProvider.GetRequiredService<ILogger<AuditService>>();
                    
                    // Temporarily set user context for this background operation
                    scopedCurrentUserService.SetMockUser(finalUserId, finalTenantId);

                    var auditLog = new SystemLog
                    {
                        TenantId = finalTenantId,
                        UserId = finalUserId,
                        Level = level,
                        Message = message,
                        Action = action,
                        Source = source,
                        IpAddress = finalIpAddress,
                        UserAgent = finalUserAgent,
                        Properties = properties,
                        Exception = exception,
                        CreatedDate = DateTime.UtcNow,
                        CreatedByUserId = finalUserId
                    };

                    // Awaited inside the task, so a failed write lands in the catch below.
                    await repository.Add(auditLog);
                }
                catch (Exception ex)
                {
                    try
                    {
                        // GetService returns null rather than throwing when no logger is
                        // registered, and the ?. call then skips logging.
                        var logger = scope.ServiceProvider.GetService<ILogger<AuditService>>();
                        logger?.LogError(ex, "Error logging audit event: {Message}", message);
                    }
                    catch
                    {
                        // Swallow any logging errors to prevent infinite recursion
                    }
                }
            });
        }

        public void LogMethodAudit(object? payload = null, string? source = null)
        {
            string methodName;
            string? className;

            try
            {
                // Skipping one frame drops LogMethodAudit itself, so frame 0 is its caller.
                var stackTrace = new StackTrace(1);
                var frame = stackTrace.GetFrame(0);
                var method = frame?.GetMethod();
                // An async caller runs in MoveNext of its state machine, the nested type "<Method>d__N".
                var stateMachine = method?.Name == "MoveNext" && method.DeclaringType?.Name.StartsWith('<') == true ? method.DeclaringType : null;
                
                // For a state machine named "<SaveAsync>d__3", the slice from index 1 up to '>'
                // gives "SaveAsync". A non-async caller keeps its own method name.
                methodName = stateMachine?.Name[1..stateMachine.Name.IndexOf('>')] ?? method?.Name ?? "Unknown";
                // The state machine type is nested in the real class, so its DeclaringType is that
                // class. The source argument or "Unknown" is used only when no type is found.
                className = (stateMachine?.DeclaringType ?? method?.DeclaringType)?.Name ?? source ?? "Unknown";
            }
            catch
            {
                methodName = "Unknown";
                className = source ?? "Unknown";
            }

            // An explicit source replaces the detected class as the record's Source but not in the
            // message. For example, class OrderService and method Submit give "OrderService.Submit
            // invoked".
            var finalSource = source ?? className;
            var message = $"{className}.{methodName} invoked";

            // Serialize payload object to JSON
            var serializedPayload = SerializePayload(payload);
            
            // Logged at Information with the method name as the action; LogAudit fills in the
            // user, tenant, IP and user agent.
            LogAudit("Information", message, methodName, finalSource, properties: serializedPayload);
        }

        private static string? SerializePayload(object? payload)
        {
            if (payload == null)
                return null;

            // Any serialization error is replaced by a fixed error object, so the audit entry is
            // still written.
            try
            {
                // Reference loops are skipped instead of throwing, and null members are left out.
                var jsonSettings = new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    MaxDepth = 10, // Prevent excessive deep serialization
                    NullValueHandling = NullValueHandling.Ignore
                };

                var json = JsonConvert.SerializeObject(payload, jsonSettings);
                
                // Limit the size of the properties field to prevent very large documents
                const int maxPropertiesLength = 32768; // 32KB limit
                // The limit counts characters. A 40000-character result becomes its first 32768
                // characters plus the 15-character marker, 32783 in all.
                if (json.Length > maxPropertiesLength)
                {
                    json = json.Substring(0, maxPropertiesLength) + "... [truncated]";
                }

                return json;
            }
            catch (Exception)
            {
                // If serialization fails, create a basic error object
                return "{\"error\":\"Serialization failed\"}";
            }
        }

        private string? GetClientIpAddress()
        {
            try
            {
                var httpContext = _httpContextAccessor.HttpContext;
                if (httpContext == null) return null;

                // Check for forwarded IP first (in case of proxies/load balancers)
                var forwardedFor = httpContext.Request.Headers["X-Forwarded-For"].FirstOrDefault();
                if (!string.IsNullOrEmpty(forwardedFor))
                {
                    // Only the first entry of the comma list is kept, so "client, proxy1, proxy2"
                    // gives "client".
                    return forwardedFor.Split(',')[0].Trim();
                }

                // Read only when X-Forwarded-For is absent or empty; the connection's remote
                // address is the last resort.
                var realIp = httpContext.Request.Headers["X-Real-IP"].FirstOrDefault();
                if (!string.IsNullOrEmpty(realIp))
                {
                    return realIp;
                }

                return httpContext.Connection.RemoteIpAddress?.ToString();
            }
            catch
            {
                // Any error while reading the request gives null rather than stopping the audit
                // call.
                return null;
            }
        }

        private string? GetUserAgent()
        {
            try
            {
                var httpContext = _httpContextAccessor.HttpContext;
                return httpContext?.Request.Headers["User-Agent"].FirstOrDefault();
            }
            catch
            {
                return null;
            }
        }
    }
}
