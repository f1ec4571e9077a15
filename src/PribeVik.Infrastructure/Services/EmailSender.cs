/*
 * Builds HTML e-mails for password resets, account registration and free-form contact messages,
 * and writes them as files into a pickup folder instead of sending them over a network connection.
 * The sender is the tenant's configured SMTP sender address when one exists, otherwise the
 * configured default. All methods use the caller's tenant except SendContactEmailForTenantAsync,
 * which takes it as an argument. Any failure is logged and reported as false rather than thrown.
 */
using System.Net.Mail;
using System.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Infrastructure.Services;

public class EmailSender(IOptions<EmailSettings> options, IRepository<TenantConfiguration> tenantConfigurations,
    ICurrentUserService currentUser, ILogger<EmailSender> logger) : IEmailSender
{
    private readonly EmailSettings _settings = options.Value;

    /// <summary>
    /// Email and token are URL-encoded and a trailing slash on WebUrl is dropped; e.g. the address
    /// a+b@c is written as a%2bb%40c.
    /// </summary>
    private string Link(string page, string email, string token)
        => $"{_settings.WebUrl.TrimEnd('/')}/{page}?email={HttpUtility.UrlEncode(email)}&token={HttpUtility.UrlEncode(token)}";

    public Task<bool> SendForgotPasswordEmail(User user, string token)
        => SendAsync(currentUser.TenantId, [user.Email], "Reset your password",
            $"<p>Hello {user.FirstName ?? user.UserName},</p><p>To reset your password, open <a href=\"{Link("reset-password", user.Email, token)}\">this link</a>.</p>");

    /// <summary>
    /// The link points at the same reset-password page as the forgot-password mail.
    /// </summary>
    public Task<bool> SendUserRegistrationEmail(string email, string userName, string token)
        => SendAsync(currentUser.TenantId, [email], "Your account has been created",
            $"<p>Hello {userName},</p><p>An account was created for you. Verify your e-mail and set your password: <a href=\"{Link("reset-password", email, token)}\">this link</a>.</p>");

    public Task<bool> SendContactEmail(List<string> users, string subject, string body)
        => SendAsync(currentUser.TenantId, users, subject, body);

    public Task<bool> SendContactEmailForTenantAsync(long tenantId, List<string> toEmails, string subject, string body)
        => SendAsync(tenantId, toEmails, subject, body);

    private async Task<bool> SendAsync(long tenantId, IEnumerable<string> to, string subject, string body)
    {
        try
        {
            // IgnoreQueryFilters lets a caller reach another tenant's configuration, as
            // SendContactEmailForTenantAsync needs, so the tenant and deleted checks are repeated
            // by hand.
            var sender = await tenantConfigurations.TableNoTracking.IgnoreQueryFilters()
                .Where(c => c.TenantId == tenantId && !c.IsDeleted && c.SmtpSenderAddress != null && c.SmtpSenderAddress != "")
                .Select(c => c.SmtpSenderAddress).FirstOrDefaultAsync();
            // A missing or malformed sender address throws here and ends as false through the
            // catch.
            using var message = new MailMessage { From = new MailAddress(sender ?? _settings.From), Subject = subject, Body = body, IsBodyHtml = true };
            message.BodyTransferEncoding = System.Net.Mime.TransferEncoding.EightBit;
            // Blank recipients are dropped; if none remain, sending throws and the method returns
            // false.
            foreach (var address in to.Where(a => !string.IsNullOrWhiteSpace(a))) message.To.Add(address);

            // A relative PickupDirectory resolves against the process's current directory, and the
            // folder is created if it is missing.
            var folder = Path.GetFullPath(_settings.PickupDirectory);
            Directory.CreateDirectory(folder);
            // SpecifiedPickupDirectory makes SendMailAsync write a message file into the folder
            // instead of contacting a server.
            using var client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = folder };
            await client.SendMailAsync(message);
            return true;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Sending e-mail '{Subject}' failed", subject);
            return false;
        }
    }
}
