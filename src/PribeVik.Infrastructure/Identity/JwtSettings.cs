/*
 * Holds the JWT signing key, issuer, audience and token lifetime in minutes; SigningKey turns the
 * UTF-8 bytes of Key into the HMAC key that TokenGenerator signs with.
 */
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace PribeVik.Infrastructure.Identity;

/// <summary>Section "Jwt" of appsettings.json.</summary>
public class JwtSettings
{
    public string Key { get; set; } = string.Empty;
    public string Issuer { get; set; } = string.Empty;
    public string Audience { get; set; } = string.Empty;
    public int ExpiryMinutes { get; set; } = 60;

    public SymmetricSecurityKey SigningKey() => new(Encoding.UTF8.GetBytes(Key));
}
