/*
 * Turns a provider token into a sign-in result and keeps the UserExternalLogin rows that map
 * provider ids to users. The three public sign-in methods only fix the provider name and hand off
 * to one private routine, so every provider gets the same checks and messages. Linking and
 * unlinking write the rows that sign-in reads first, so a link decides which user a later provider
 * sign-in reaches, ahead of any e-mail match. Each public call writes a method audit entry first.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam.Entities;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Application.Iam.Services.ExternalAuth;

/// <summary>
/// Provider sign-in: the token is checked through IExternalTokenValidator; the account is the user linked to the
/// provider's id, else the user with the token's e-mail (in the tenant of the domain when one is given); the answer
/// carries our own token, as password login does. No account is created here.
/// </summary>
public class ExternalAuthService : IExternalAuthService
{
    /// <summary>
    /// The provider names that linking accepts. Linking stores the entry from this array, so an
    /// input of "google" is saved as "Google", the same spelling the sign-in wrappers pass.
    /// </summary>
    private static readonly string[] Providers = { "Google", "Facebook", "Microsoft" };

    private readonly IExternalTokenValidator _tokenValidator;
    private readonly IRepository<UserExternalLogin> _loginRepository;
    private readonly IRepository<Tenant> _tenantRepository;
    private readonly IIdentityService _identityService;
    private readonly ITokenGenerator _tokenGenerator;
    private readonly ICurrentUserService _currentUser;
    private readonly IMapper _mapper;
    private readonly IAuditService _auditService;
    private readonly ILogger<ExternalAuthService> _logger;

    public ExternalAuthService(IExternalTokenValidator tokenValidator, IRepository<UserExternalLogin> loginRepository, IRepository<Tenant> tenantRepository,
        IIdentityService identityService, ITokenGenerator tokenGenerator, ICurrentUserService currentUser, IMapper mapper, IAuditService auditService,
        ILogger<ExternalAuthService> logger)
    {
        _tokenValidator = tokenValidator;
        _loginRepository = loginRepository;
        _tenantRepository = tenantRepository;
        _identityService = identityService;
        _tokenGenerator = tokenGenerator;
        _currentUser = currentUser;
        _mapper = mapper;
        _auditService = auditService;
        _logger = logger;
    }

    public Task<Response<AuthenticationResponseDto>> AuthenticateWithGoogleAsync(string idToken, string? domain = null)
        => AuthenticateAsync("Google", idToken, domain);

    public Task<Response<AuthenticationResponseDto>> AuthenticateWithFacebookAsync(string accessToken, string? domain = null)
        => AuthenticateAsync("Facebook", accessToken, domain);

    public Task<Response<AuthenticationResponseDto>> AuthenticateWithMicrosoftAsync(string idToken, string? domain = null)
        => AuthenticateAsync("Microsoft", idToken, domain);

    /// <summary>
    /// The steps run in a fixed order: tenant from domain, token validation, user lookup, lockout
    /// check, token generation and mapping. The first step that fails returns a failed envelope
    /// with a null result and its own message, and no later step runs.
    /// </summary>
    private async Task<Response<AuthenticationResponseDto>> AuthenticateAsync(string provider, string token, string? domain)
    {
        _auditService.LogMethodAudit(new { provider, domain });
        _logger.LogInformation($"Authenticate with {provider} Method Running");

        long? tenantId = null;
        // A null or empty domain skips tenant resolution and leaves tenantId null, so the e-mail
        // lookup below is not given a tenant.
        if (!string.IsNullOrEmpty(domain))
        {
            var tenant = await _tenantRepository.TableNoTracking.FirstOrDefaultAsync(t => t.PrimaryDomain == domain && t.IsActive);
            if (tenant == null)
                return new Response<AuthenticationResponseDto>(null, false, "Tenant not found");
            tenantId = tenant.Id;
            // Keeps the current user id but sets the found tenant. This happens before the
            // provider token is checked and before any user is looked up.
            _currentUser.SetMockUser(_currentUser.UserId, tenant.Id);
        }

        var account = await _tokenValidator.ValidateAsync(provider, token);
        if (account == null)
            return new Response<AuthenticationResponseDto>(null, false, "Invalid Credentials");

        // Selecting long? makes a missing link come back as null rather than 0, so the HasValue
        // test below can tell linked users from unlinked ones.
        var linkedUserId = await _loginRepository.TableNoTracking
            .Where(l => l.Provider == provider && l.ProviderId == account.ProviderId)
            .Select(l => (long?)l.UserId)
            .FirstOrDefaultAsync();
        // A linked user is fetched by id alone, without tenantId. The token's e-mail is used only
        // when no link exists, and a token without an e-mail then finds no user.
        var user = linkedUserId.HasValue ? await _identityService.FindByIdAsync(linkedUserId.Value)
            : string.IsNullOrEmpty(account.Email) ? null : await _identityService.FindByEmailAsync(account.Email, tenantId);
        if (user == null)
            return new Response<AuthenticationResponseDto>(null, false, "User not found");
        // All three conditions must hold. Example: 5 failed attempts, lockout enabled and an end
        // time still ahead means locked; 4 failed attempts passes even with a future end time.
        if (user.AccessFailedCount >= 5 && user.LockoutEnabled && user.LockoutEnd > DateTime.UtcNow)
            return new Response<AuthenticationResponseDto>(null, false, "Account Locked");

        var response = await _tokenGenerator.GenerateUserToken(user);
        // A failed token generation is returned exactly as the generator produced it, message
        // included.
        if (!response.IsSuccess)
            return response;
        var roles = await _identityService.GetUserRolesAsync(user);
        var result = _mapper.Map<AuthenticationResponseDto>(user);
        result.Token = response.Result!.Token;
        result.Roles = roles;
        // Role is the first entry that GetUserRolesAsync returns, or an empty string when the user
        // has no roles.
        result.Role = roles.FirstOrDefault() ?? string.Empty;
        _auditService.LogAudit("Information", $"User '{user.UserName}' logged in with {provider}", "UserLogin", nameof(ExternalAuthService), user.Id, user.TenantId);

        _logger.LogInformation($"Authenticate with {provider} Method Executed");
        return new Response<AuthenticationResponseDto>(result);
    }

    /// <summary>
    /// The checks run in order: the user exists, the provider is known, and the provider id is not
    /// held by another user. Only then is the old link replaced.
    /// </summary>
    public async Task<Response<bool>> LinkExternalAccountAsync(long userId, string provider, string providerId)
    {
        _auditService.LogMethodAudit(new { userId, provider });
        var user = await _identityService.FindByIdAsync(userId);
        if (user == null)
            return new Response<bool>(false, false, "Not Found");
        var knownProvider = Providers.FirstOrDefault(p => p.Equals(provider, StringComparison.OrdinalIgnoreCase));
        if (knownProvider == null)
            return new Response<bool>(false, false, $"Unsupported provider. Allowed values: {string.Join(", ", Providers)}");
        // Only other users are matched, so linking the same provider id to the same user again
        // passes and rewrites the row.
        if (await _loginRepository.TableNoTracking.AnyAsync(l => l.Provider == knownProvider && l.ProviderId == providerId && l.UserId != userId))
            return new Response<bool>(false, false, "Duplicate Record");

        // A provider is linked once per user: a new id replaces the old link.
        await _loginRepository.Delete(await _loginRepository.TableNoTracking.Where(l => l.UserId == userId && l.Provider == knownProvider).ToListAsync());
        // The link takes the user's own tenant, not the tenant of the current request.
        await _loginRepository.Add(new UserExternalLogin { UserId = userId, Provider = knownProvider, ProviderId = providerId, TenantId = user.TenantId });
        return new Response<bool>(true, true, "Linked Successfully");
    }

    /// <summary>
    /// The provider is matched as given, without the lookup against Providers that linking uses.
    /// Every matching row for the user is removed.
    /// </summary>
    public async Task<Response<bool>> UnlinkExternalAccountAsync(long userId, string provider)
    {
        _auditService.LogMethodAudit(new { userId, provider });
        var links = await _loginRepository.TableNoTracking.Where(l => l.UserId == userId && l.Provider == provider).ToListAsync();
        // When no row matches, the method returns Not Found and deletes nothing.
        if (links.Count == 0)
            return new Response<bool>(false, false, "Not Found");
        await _loginRepository.Delete(links);
        return new Response<bool>(true, true, "Unlinked Successfully");
    }
}
