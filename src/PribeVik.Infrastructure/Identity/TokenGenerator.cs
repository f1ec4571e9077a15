/*
 * Issues a signed JWT whose claims carry the user id, tenant id, user name and one role claim per
 * active role, under the same claim names CurrentUserService reads back. The token is signed with
 * HMAC-SHA256 using the configured key and expires ExpiryMinutes after it is created.
 */
using System.Security.Claims;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Infrastructure.Identity;

public class TokenGenerator(IOptions<JwtSettings> options, IIdentityService identityService) : ITokenGenerator
{
    public async Task<Response<AuthenticationResponseDto>> GenerateUserToken(User user)
    {
        var settings = options.Value;
        var claims = new List<Claim>
        {
            new(CurrentUserService.UserIdClaim, user.Id.ToString()),
            new(CurrentUserService.TenantIdClaim, ((BaseEntity)user).TenantId.ToString()),
            new("name", user.UserName ?? string.Empty)
        };
        // Roles are read when the token is issued, so a role change reaches the caller only with a
        // new token.
        claims.AddRange((await identityService.GetUserRolesAsync(user)).Select(r => new Claim(CurrentUserService.RoleClaim, r)));

        var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity(claims),
            Issuer = settings.Issuer,
            Audience = settings.Audience,
            Expires = DateTime.UtcNow.AddMinutes(settings.ExpiryMinutes),
            SigningCredentials = new SigningCredentials(settings.SigningKey(), SecurityAlgorithms.HmacSha256)
        });
        return new Response<AuthenticationResponseDto>(new AuthenticationResponseDto { Token = token });
    }
}
