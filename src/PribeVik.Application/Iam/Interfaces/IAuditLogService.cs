using PribeVik.Application.Iam.Services.AuditLogs.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Iam.Interfaces
{
    /// <summary>
    /// Service interface for Audit Log operations
    /// </summary>
    public interface IAuditLogService
    {
        /// <summary>
        /// Get paginated and filtered audit logs
        /// </summary>
        /// <param name="request">Request parameters including pagination, filters, and search</param>
        /// <returns>Paginated list of audit logs</returns>
        Task<Response<ResponseListDto<GetAuditLogResponseDto>>> GetAuditLogsAsync(GetAuditLogRequestDto request);
    }
}
