/*
 * Validates one C2 packet holding a flat JSON object of string fields, then narrows its contents
 * to a few allowed values. TryReadPacket checks the frame, drops an optional trailing zero, and
 * fills a fingerprint and an AutoErrorSample, accepting only known field names and kinds.
 * CleanSample and CleanFingerprint discard free text: the message becomes a fixed label per kind,
 * and the fingerprint keeps at most a known script name and a line number.
 */
using System.Buffers.Binary;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// Exact binary AutoError packet plus the closed JSON contract inside it.
/// </summary>
public static class AutoErrorPayload
{
    public const int MaxJsonBytes = 16 * 1024;
    private const int HeaderBytes = 5; // C2 + length (2 bytes) + F5 60
    /// <summary>
    /// Either "web" and eight digits, or three numeric parts of one to three digits, e.g. 1.12.3.
    /// </summary>
    private static readonly Regex VersionPattern =
        new(@"\A(?:web [0-9]{8}|[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3})\z",
            RegexOptions.CultureInvariant);
    private static readonly Regex BrowserPattern =
        new(@"\A(?:Chrome|Edge|Firefox|Opera|Safari) [0-9]{1,3}\z",
            RegexOptions.CultureInvariant);

    public static bool TryReadPacket(
        ReadOnlyMemory<byte> packet,
        out string fingerprint,
        out AutoErrorSample sample)
    {
        fingerprint = string.Empty;
        sample = new AutoErrorSample();
        var wire = packet.Span;
        // The big-endian length at bytes 1-2 must equal the whole packet, e.g. 00 1E for 30 bytes;
        // the upper bound allows 16 KiB of JSON plus header and one terminator byte.
        if (wire.Length <= HeaderBytes
            || wire.Length > MaxJsonBytes + HeaderBytes + 1
            || wire[0] != 0xC2
            || wire[3] != '\u00F5'
            || wire[4] != 0x60
            || BinaryPrimitives.ReadUInt16BigEndian(wire[1..]) != wire.Length)
            return false;

        // A single trailing zero is a terminator and is dropped; any zero left inside the JSON
        // rejects the packet.
        ReadOnlyMemory<byte> jsonBytes = wire[^1] == 0
            ? packet[HeaderBytes..^1]
            : packet[HeaderBytes..];
        if (jsonBytes.Length > MaxJsonBytes || jsonBytes.Span.Contains((byte)0))
            return false;
        try
        {
            // Depth 2 admits the root object with scalar values, and the loop below further
            // requires strings.
            using var document = JsonDocument.Parse(jsonBytes,
                new JsonDocumentOptions { MaxDepth = 2 });
            if (document.RootElement.ValueKind != JsonValueKind.Object) return false;
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var property in document.RootElement.EnumerateObject())
            {
                // A repeated name is refused rather than letting a later value overwrite an
                // earlier one.
                if (!seen.Add(property.Name) || property.Value.ValueKind != JsonValueKind.String)
                    return false;
                switch (property.Name)
                {
                    case "fingerprint": fingerprint = property.Value.GetString()!; break;
                    case "kind": sample.Kind = property.Value.GetString()!; break;
                    case "message": sample.Message = property.Value.GetString()!; break;
                    case "stack": sample.Stack = property.Value.GetString()!; break;
                    case "version": sample.Version = property.Value.GetString()!; break;
                    case "browser": sample.Browser = property.Value.GetString()!; break;
                    case "os": sample.Os = property.Value.GetString()!; break;
                    case "device": sample.Device = property.Value.GetString()!; break;
                    case "map": sample.Map = property.Value.GetString()!; break;
                    case "gpu": sample.Gpu = property.Value.GetString()!; break;
                    // Any unknown field rejects the whole packet.
                    default: return false;
                }
            }
            // The fingerprint needs 1 to 512 characters, not all whitespace, and kind must be
            // present and listed in AutoErrorEngine.Kinds.
            return fingerprint.Length is > 0 and <= 512
                && !string.IsNullOrWhiteSpace(fingerprint)
                && seen.Contains("kind")
                && AutoErrorEngine.Kinds.Contains(sample.Kind);
        }
        catch (Exception ex) when (ex is JsonException or InvalidOperationException)
        {
            return false;
        }
    }

    internal static string CleanKind(string? kind)
        => AutoErrorEngine.Kinds.Contains(kind ?? string.Empty) ? kind! : "error";

    internal static string Label(string kind) => kind switch
    {
        "rejection" => "Unhandled promise rejection",
        "packet" => "Packet handler failed",
        "webgl" => "WebGL context lost",
        "disconnect" => "Game connection lost",
        _ => "Uncaught browser error",
    };

    internal static string CleanFingerprint(string kind, string fingerprint)
    {
        // These kinds group by kind alone, whatever the fingerprint says.
        if (kind is "disconnect" or "webgl") return kind;
        // For kind error and fingerprint app/world.js|120, key is app/world.js, file is world.js,
        // and the result is error|world.js|120; without a bar, key and file are empty and only the
        // kind is returned.
        int at = fingerprint.LastIndexOf('|');
        string key = at > 0 ? fingerprint[..at] : string.Empty;
        int slash = Math.Max(key.LastIndexOf('|'), key.LastIndexOf('/'));
        string file = key[(slash + 1)..];
        // NumberStyles.None admits digits only, so a sign or space after the last bar falls back
        // to the kind.
        bool knownModule = file == "main.js" || file == "connection.js"
            || file == "session.js" || file == "world.js"
            || file == "renderer.js";
        // Only a known module and a line number are kept; other text falls back to the kind.
        return knownModule
            && int.TryParse(fingerprint.AsSpan(at + 1), System.Globalization.NumberStyles.None,
                System.Globalization.CultureInfo.InvariantCulture, out int line)
            && line is > 0 and <= 50000
            ? FormattableString.Invariant($"{kind}|{file}|{line}")
            : kind;
    }

    /// <summary>
    /// Anything longer than 16 characters or not matching VersionPattern becomes empty.
    /// </summary>
    internal static string CleanVersion(string? version)
        => version is { Length: <= 16 } && VersionPattern.IsMatch(version)
            ? version : string.Empty;

    internal static void CleanSample(AutoErrorSample sample)
    {
        // A null or unlisted kind becomes error before Label picks the message.
        sample.Kind = CleanKind(sample.Kind);
        // The kind, not free text, is the grouping key.
        sample.Message = Label(sample.Kind);
        sample.Stack = string.Empty;
        sample.Version = CleanVersion(sample.Version);
        // Browser and OS survive only as the listed names; stack, device, map, GPU and character
        // are always cleared.
        sample.Browser = sample.Browser is { Length: <= 12 }
            && BrowserPattern.IsMatch(sample.Browser) ? sample.Browser : string.Empty;
        sample.Os = sample.Os is "Windows" or "Android" or "macOS" or "Linux"
            or "ChromeOS" or "iOS" or "iPadOS" ? sample.Os : string.Empty;
        sample.Device = string.Empty;
        sample.Map = string.Empty;
        sample.Gpu = string.Empty;
        sample.Character = string.Empty;
    }
}

/// <summary>
/// Mutable holder filled by TryReadPacket and narrowed in place by CleanSample; every string starts
/// empty rather than null.
/// </summary>
public sealed class AutoErrorSample
{
    public string Kind { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string Stack { get; set; } = string.Empty;
    public string Version { get; set; } = string.Empty;
    public string Browser { get; set; } = string.Empty;
    public string Os { get; set; } = string.Empty;
    public string Device { get; set; } = string.Empty;
    public string Map { get; set; } = string.Empty;
    public string Gpu { get; set; } = string.Empty;
    public string Character { get; set; } = string.Empty;
    public DateTime ReceivedUtc { get; set; }
}
