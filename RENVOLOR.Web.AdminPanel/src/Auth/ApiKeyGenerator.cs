using System.Security.Cryptography;
using System.Text;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Creates API keys and the values stored for them: only a hash and a short visible prefix of a
/// key are kept, the key itself is shown once.
/// </summary>
public static class ApiKeyGenerator
{
    /// <summary>The start of every key, which makes a key recognizable in a config file.</summary>
    public const string KeyPrefix = "rvk_";

    private const int VisiblePrefixLength = 12;

    /// <summary>Creates a new key of 32 random bytes in URL-safe Base64.</summary>
    public static string GenerateKey()
        => KeyPrefix + Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))
            .TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>The SHA-256 hash of the key as lowercase hex, under which the key is stored and looked up.</summary>
    public static string Hash(string key)
        => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key.Trim()))).ToLowerInvariant();

    /// <summary>The leading characters of the key, which tell keys apart in lists.</summary>
    public static string GetVisiblePrefix(string key)
        => key.Length <= VisiblePrefixLength ? key : key[..VisiblePrefixLength];
}
