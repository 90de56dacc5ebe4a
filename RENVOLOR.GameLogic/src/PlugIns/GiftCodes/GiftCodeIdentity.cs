using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes;

/// <summary>
/// Turns a network address or device id into a claim without keeping the address or id itself:
/// only a salted hash is stored.
/// </summary>
public static class GiftCodeIdentity
{
    /// <summary>The claim an address makes; <c>null</c> when there's no address to hash.</summary>
    public static string? NetworkClaim(string salt, string? address)
    {
        // Null or unparseable text gives null, so no network claim is made or checked.
        if (!IPAddress.TryParse(address, out var parsed)) return null;

        // An IPv4 address reached over IPv6 is hashed as plain IPv4, so both forms make the same
        // claim.
        return Hash(salt, "n", (parsed.IsIPv4MappedToIPv6 ? parsed.MapToIPv4() : parsed).ToString());
    }

    /// <summary>The claim a device makes; <c>null</c> with nothing to hash.</summary>
    public static string? DeviceClaim(string salt, string? deviceId)
    {
        // An empty or malformed id doesn't name a device.
        return Guid.TryParse(deviceId, out var id) && id != Guid.Empty ? Hash(salt, "d", id.ToString("D")) : null;
    }

    /// <summary>
    /// The NUL separators keep salt, kind and value from running together. The "n:"/"d:" prefix is
    /// what IdentityUsesOf counts by.
    /// </summary>
    private static string Hash(string salt, string kind, string value)
        => kind + ":" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + "\0" + kind + "\0" + value)));
}
