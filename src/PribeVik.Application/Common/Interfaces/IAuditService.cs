namespace PribeVik.Application.Common.Interfaces
{
    /// <summary>
    /// Service for logging audit trail events to Cosmos DB
    /// </summary>
    public interface IAuditService
    {
        /// <summary>
        /// Log an audit event asynchronously in the background
        /// </summary>
        /// <param name="level">Log level (Information, Warning, Error, etc.)</param>
        /// <param name="message">Log message</param>
        /// <param name="action">Action performed (optional)</param>
        /// <param name="source">Source component/handler (optional)</param>
        /// <param name="userId">User ID (optional, will use current user if not provided)</param>
        /// <param name="tenantId">Tenant ID (optional, will use current tenant if not provided)</param>
        /// <param name="properties">Additional properties as JSON (optional)</param>
        /// <param name="ipAddress">Client IP address (optional)</param>
        /// <param name="userAgent">Client user agent (optional)</param>
        /// <param name="exception">Exception details (optional)</param>
        void LogAudit(string level, string message, string? action = null, string? source = null, 
            long? userId = null, long? tenantId = null, string? properties = null, 
            string? ipAddress = null, string? userAgent = null, string? exception = null);

        /// <summary>
        /// Log a method audit event with automatic context detection
        /// </summary>
        /// <param name="payload">Object to serialize and log as payload</param>
        /// <param name="source">Source component/handler (optional)</param>
        void LogMethodAudit(object? payload = null, string? source = null);
    }
}
