/*
 * Declares outgoing emails for password reset, registration and contact messages, the last also in
 * a tenant-scoped form; each returns a bool for success.
 */
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Application.Common.Interfaces
{
    public interface IEmailSender
    {
        Task<bool> SendForgotPasswordEmail(User user, string token);

        Task<bool> SendUserRegistrationEmail(string email, string userName, string token);

        Task<bool> SendContactEmail(List<string> users, string subject, string body);

        Task<bool> SendContactEmailForTenantAsync(long tenantId, List<string> toEmails, string subject, string body);
    }
}
