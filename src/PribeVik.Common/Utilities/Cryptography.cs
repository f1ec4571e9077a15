using System.Buffers.Text;
using System.Security.Cryptography;
using System.Text;

namespace PribeVik.Common.Utilities;

/// <summary>
/// AES-256 with a key derived (SHA-256) from the key string; the random IV leads the cipher text.
/// Output is URL-safe Base64, so it can travel in a header or a query string.
/// </summary>
public static class Cryptography
{
    public static string Encrypt(string text, string key)
    {
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
        return Base64Url.EncodeToString([.. aes.IV, .. cipher]);
    }

    public static string Decrypt(string text, string key)
    {
        var data = Base64Url.DecodeFromChars(text);
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
    }
}
