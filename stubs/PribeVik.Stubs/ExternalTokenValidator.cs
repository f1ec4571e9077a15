// STAND-IN: the provider token checks are sign-in services of Google, Microsoft and Facebook, which cannot be
// called here. This validator calls no provider and checks no signature, issuer or expiry: it reads the claims of
// the token's JWT payload (the base64url JSON between the dots): "sub" (or "id") and "email" (or
// "preferred_username"). A real Facebook access token is opaque; here it is taken in the same JWT form, its payload
// standing for the Graph API's /me answer (id, email).
using System.Buffers.Text;
using System.Text.Json;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Application.Iam.Services.ExternalAuth.Dto;

namespace PribeVik.Stubs;

public class ExternalTokenValidator : IExternalTokenValidator
{
    public Task<ExternalUserInfoDto?> ValidateAsync(string provider, string token)
    {
        try
        {
            using var payload = JsonDocument.Parse(Base64Url.DecodeFromChars(token.Split('.')[1]));
            string? Claim(string name) => payload.RootElement.TryGetProperty(name, out var value) ? value.ToString() : null;
            var id = Claim("sub") ?? Claim("id");
            return Task.FromResult(id == null ? null : new ExternalUserInfoDto { ProviderId = id, Email = Claim("email") ?? Claim("preferred_username") });
        }
        catch (Exception e) when (e is IndexOutOfRangeException or FormatException or JsonException)
        {
            return Task.FromResult<ExternalUserInfoDto?>(null);
        }
    }
}
