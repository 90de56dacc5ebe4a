using System.Linq;
using System.Text.Json;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Integrity;

/// <summary>
/// A player licence. Without one the game plays up to <see cref="DefaultMaximumPlayers"/>
/// players at once; a valid licence file (a JSON payload signed with an embedded key)
/// raises that to the licensed number.
/// </summary>
public sealed record PlayerLicense(
    bool IsValid, int MaximumPlayers, string? Licensee, DateOnly? Expires, string Message,
    IReadOnlyList<string>? Seasons = null, int Folders = PlayerLicense.DefaultFolders)
{
    /// <summary>The folder count when the licence names none.</summary>
    public const int DefaultFolders = 1;

    /// <summary>The upper bound of a licence's folder count.</summary>
    public const int MaximumFolders = 50;

    /// <summary>The player cap of a game without a valid licence.</summary>
    public const int DefaultMaximumPlayers = 10;

    public const string FileName = "license.renvolor";

    /// <summary>This computer's identifier, to which a licence may be bound.</summary>
    public static string MachineId => HostMachineIdentity.MachineId;

    public static string LegacyMachineId => HostMachineIdentity.LegacyMachineId;

    public static string MachineIdOf(string systemId) => HostMachineIdentity.MachineIdOf(systemId);

    /// <summary>
    /// Every failed check returns this: IsValid is false, the cap is 10, and Folders is 1.
    /// </summary>
    public static PlayerLicense Default(string message) =>
        new(false, DefaultMaximumPlayers, null, null, message);

    /// <summary>Check the file's bytes against the public key embedded at compile time,
    /// then against the embedded licence and legacy keys when the signature did not
    /// match. With no key embedded (and so nothing to verify with), the default cap applies.</summary>
    public static PlayerLicense CheckWithEmbeddedKeys(byte[] fileBytes, string machineId,
        DateOnly today, string? legacyMachineId = null, string? season = null)
    {
        // Without this key no fallback key is tried either, even when a licence or legacy key is
        // embedded.
        if (IntegrityVerifier.LoadEmbeddedPublicKeyPem() is not { } opsKey)
            return Default($"No public key is embedded: up to {DefaultMaximumPlayers} players at once.");

        var result = Check(fileBytes, opsKey, machineId, today, legacyMachineId, season);
        foreach (var fallbackKey in new[] { IntegrityVerifier.LoadEmbeddedLicenceKeyPem(), IntegrityVerifier.LoadEmbeddedLegacyBuildKeyPem() })
        {
            // The licence key is tried first and then the legacy key, and each is tried only while
            // no check has succeeded.
            if (result.IsValid || fallbackKey is null) continue;
            var candidate = Check(fileBytes, fallbackKey, machineId, today, legacyMachineId, season);
            // A fallback result is returned as soon as it is valid or fails for a reason other
            // than the signature, such as expiry. If every key fails on the signature, the first
            // key's result stands.
            if (candidate.IsValid || !candidate.Message.Contains("signature", StringComparison.Ordinal))
                return candidate;
        }
        return result;
    }

    /// <summary>Check the file's bytes against a given public key (testable core).
    /// The machine binding also accepts the licence's legacy form.</summary>
    public static PlayerLicense Check(byte[]? fileBytes, byte[] publicKeyPem, string machineId,
        DateOnly today, string? legacyMachineId = null, string? season = null)
    {
        if (fileBytes is null) return Default($"No license: up to {DefaultMaximumPlayers} players at once.");
        try
        {
            using var document = JsonDocument.Parse(fileBytes);
            // A missing payload or signature property throws KeyNotFoundException, and bad Base64
            // throws FormatException. The catch below treats both as an unreadable file.
            var payloadBytes = Convert.FromBase64String(document.RootElement.GetProperty("payload").GetString() ?? string.Empty);
            var signature = Convert.FromBase64String(document.RootElement.GetProperty("signature").GetString() ?? string.Empty);
            // The signature covers the decoded payload bytes and is checked before any payload
            // field is read.
            if (!IntegrityVerifier.VerifySignature(payloadBytes, signature, publicKeyPem))
                return Default($"The license's signature is not valid: up to {DefaultMaximumPlayers} players at once.");

            using var payload = JsonDocument.Parse(payloadBytes);
            var root = payload.RootElement;
            // maxPlayers is required and must be a JSON number that fits in an int. Anything else
            // throws, and the file is treated as unreadable.
            var maximumPlayers = root.GetProperty("maxPlayers").GetInt32();
            var licensee = root.TryGetProperty("licensee", out var licenseeElement) ? licenseeElement.GetString() : null;
            // Expiry is inclusive: the licence still holds on the expiry day and is rejected from
            // the next day. A date not in yyyy-MM-dd form throws FormatException.
            DateOnly? expires = root.TryGetProperty("expires", out var expiresElement) &&
                                expiresElement.ValueKind == JsonValueKind.String
                ? DateOnly.ParseExact(expiresElement.GetString(), "yyyy-MM-dd",
                    System.Globalization.CultureInfo.InvariantCulture)
                : null;
            var bound = root.TryGetProperty("machine", out var machineElement) &&
                        machineElement.ValueKind == JsonValueKind.String
                ? machineElement.GetString()
                : null;

            if (maximumPlayers < 1)
                return Default("The license allows no players; ignored.");
            if (expires is { } expiry && today > expiry)
                return Default($"The license of {licensee} expired on {expiry:yyyy-MM-dd}: up to {DefaultMaximumPlayers} players at once.");
            // An absent or empty machine binding accepts any computer. Otherwise it must equal the
            // current or legacy id, ignoring case.
            if (!string.IsNullOrEmpty(bound) &&
                !string.Equals(bound, machineId, StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(bound, legacyMachineId, StringComparison.OrdinalIgnoreCase))
            {
                return Default($"The license of {licensee} is for another computer (this one is {machineId}): up to {DefaultMaximumPlayers} players at once.");
            }

            IReadOnlyList<string>? seasons = null;
            // Without a seasons array the licence covers every season. With one, even an empty
            // one, the requested or current season must be listed.
            if (root.TryGetProperty("seasons", out var seasonsElement) &&
                seasonsElement.ValueKind == JsonValueKind.Array)
            {
                seasons = seasonsElement.EnumerateArray()
                    .Where(e => e.ValueKind == JsonValueKind.String)
                    .Select(e => RenvolorSeasonInstance.Parse(e.GetString()))
                    .Distinct().ToList();
                var forSeason = RenvolorSeasonInstance.Parse(season ?? RenvolorSeasonInstance.Current);
                if (!seasons.Contains(forSeason))
                {
                    // The rejected result still carries the parsed seasons.
                    return Default($"The license of {licensee} doesn't include this season ({forSeason}): up to {DefaultMaximumPlayers} players at once.")
                        with { Seasons = seasons };
                }
            }

            // Folders is read only on success. A missing or non-int value gives 1, and any other
            // value is clamped into 1..50, so 0 becomes 1 and 80 becomes 50.
            return new PlayerLicense(true, maximumPlayers, licensee, expires,
                $"Licensed to {licensee}: up to {maximumPlayers} players at once{(expires is { } e ? $" until {e:yyyy-MM-dd}" : string.Empty)}.", seasons, FoldersOf(root));
        }
        // Format and date problems mean the file is corrupt or hand-mangled: the
        // default cap applies rather than a game that won't start.
        catch (Exception ex) when (ex is JsonException or FormatException or KeyNotFoundException or InvalidOperationException)
        {
            return Default($"The license file can't be read: up to {DefaultMaximumPlayers} players at once.");
        }
    }

    /// <summary>The optional folder cap, clamped into range.</summary>
    private static int FoldersOf(JsonElement payload) =>
        payload.TryGetProperty("folders", out var element) && element.ValueKind == JsonValueKind.Number &&
        element.TryGetInt32(out var folders)
            ? Math.Clamp(folders, DefaultFolders, MaximumFolders)
            : DefaultFolders;
}
