/*
 * Checks a HostSettings value and returns the messages for every problem found, so an empty list
 * means the settings passed. Validate runs its checks one after another and adds to one shared
 * list, so all problems are reported together instead of stopping at the first. Ports are
 * range-checked first, then compared with each other for duplicates and, when asked, probed by
 * briefly binding a loopback listener. IsInsideInstallFolder and IsValidGameAddress are public and
 * can also be called on their own.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace RENVOLOR.Interfaces;

public static class HostSettingsValidator
{
    public static IReadOnlyList<string> Validate(
        HostSettings settings,
        bool checkPortAvailability = false,
        IReadOnlySet<int>? currentlyBoundPorts = null)
    {
        List<string> errors = [];

        foreach (var (name, value) in new[]
        {
            (nameof(HostSettings.WebPort), settings.WebPort),
            (nameof(HostSettings.AdminPort), settings.AdminPort),
            (nameof(HostSettings.ConnectServerPort), settings.ConnectServerPort),
            (nameof(HostSettings.DatabasePort), settings.DatabasePort)
        })
            ValidatePort(value, name, errors);

        (string Name, int Port)[] fixedPorts =
        [
            (nameof(HostSettings.WebPort), settings.WebPort),
            (nameof(HostSettings.AdminPort), settings.AdminPort),
            (nameof(HostSettings.ConnectServerPort), settings.ConnectServerPort),
            (nameof(HostSettings.DatabasePort), settings.DatabasePort)
        ];

        // Maps each port to the first setting that claimed it. If WebPort and AdminPort are both
        // 8080, the second lookup finds WebPort and adds "Port 8080 is assigned to both WebPort
        // and AdminPort."
        Dictionary<int, string> chosen = new();
        foreach (var (name, value) in fixedPorts)
        {
            // A port outside 1–65535 already has its range error, so it is kept out of the
            // duplicate check and the listener probe.
            if (value < 1 || value > 65535)
                continue;

            if (chosen.TryGetValue(value, out var other))
                errors.Add($"Port {value} is assigned to both {other} and {name}.");
            else
            {
                chosen[value] = name;

                // The host's own ports stay bound while it runs, so checking them would always
                // refuse to save anything that names the current port.
                if (checkPortAvailability
                    && (currentlyBoundPorts is null || !currentlyBoundPorts.Contains(value))
                    && !IsPortAvailable(value))
                    errors.Add($"Port {value} ({name}) is already in use.");
            }
        }

        if (string.IsNullOrWhiteSpace(settings.PublicAddress) || !IsValidHostOrUrl(settings.PublicAddress))
            errors.Add("PublicAddress must be a valid hostname, IP address, or HTTP(S) URL.");

        if (!IsValidGameAddress(settings.GameAddress))
            errors.Add("GameAddress must be empty, \"public\", a DNS name or an IPv4 address.");

        // Zero turns the refresh off. Otherwise 10 is refused while 30 and 86400 pass.
        if (settings.GameAddressRefreshSeconds != 0
            && settings.GameAddressRefreshSeconds is < 30 or > 86400)
            errors.Add("GameAddressRefreshSeconds must be 0 (off) or between 30 and 86400.");

        if (string.IsNullOrWhiteSpace(settings.OpenBrowserUrl)
            || !Uri.TryCreate(settings.OpenBrowserUrl, UriKind.Absolute, out var openBrowserUrl)
            || openBrowserUrl.Scheme is not ("http" or "https"))
            errors.Add("OpenBrowserUrl must be a valid HTTP or HTTPS URL.");

        if (settings.RelayConnectTimeoutSeconds is < 1 or > 120)
            errors.Add("RelayConnectTimeoutSeconds must be between 1 and 120.");

        if (settings.ConnectionIdleTimeoutSeconds is < 5 or > 600)
            errors.Add("ConnectionIdleTimeoutSeconds must be between 5 and 600.");

        // Only blank entries are refused here; the hosts themselves are not checked for form.
        if (settings.RelayAllowedHosts.Length == 0 || settings.RelayAllowedHosts.Any(string.IsNullOrWhiteSpace))
            errors.Add("RelayAllowedHosts must contain at least one valid host.");

        if (string.IsNullOrWhiteSpace(settings.DatabaseHost))
            errors.Add("DatabaseHost is required.");

        if (string.IsNullOrWhiteSpace(settings.DatabaseName))
            errors.Add("DatabaseName is required.");

        if (string.IsNullOrWhiteSpace(settings.DatabaseUser))
            errors.Add("DatabaseUser is required.");

        foreach (var (name, value) in new[]
        {
            (nameof(HostSettings.DataPath), settings.DataPath),
            (nameof(HostSettings.VendorPath), settings.VendorPath),
            (nameof(HostSettings.PostgresPath), settings.PostgresPath),
            (nameof(HostSettings.SavePath), settings.SavePath),
            (nameof(HostSettings.ServerPath), settings.ServerPath),
            (nameof(HostSettings.LicenseFilePath), settings.LicenseFilePath)
        })
        {
            if (!IsInsideInstallFolder(value))
                errors.Add(name + " must be a relative path inside the RENVOLOR folder (for example \"../save\").");
        }

        // Slashes, colons (drive letters) and ".." would let the name point into another folder.
        if (string.IsNullOrWhiteSpace(settings.ServerProgram)
            || settings.ServerProgram.IndexOfAny(['/', '\\', ':']) >= 0
            || settings.ServerProgram.Contains("..", StringComparison.Ordinal))
            errors.Add("ServerProgram must be a program name only, without a folder.");

        if (!HostSettings.IsValidTimeZoneId(settings.TimeZoneId))
            errors.Add($"TimeZoneId '{settings.TimeZoneId.Trim()}' is not a known timezone.");

        return errors;
    }

    /// <summary>
    /// True when a path stays inside the folder RENVOLOR was installed in, no matter how
    /// it is written, as a relative path, with "\" or "/", or with "." and "..".
    /// </summary>
    public static bool IsInsideInstallFolder(string path)
    {
        if (string.IsNullOrWhiteSpace(path) || Path.IsPathRooted(path) || path.Contains(':', StringComparison.Ordinal))
            return false;

        // Depth 1 allows exactly one leading "..". For "../save" the depth goes 1→0→1, which
        // passes. For "../../x" it goes 1→0→-1, which fails.
        int depth = 1;
        foreach (string part in path.Split(['/', '\\'], StringSplitOptions.RemoveEmptyEntries))
        {
            if (part == "..")
            {
                // The check runs at every "..", so a path that steps out and comes back in, such
                // as "../../RENVOLOR/x", is still refused.
                if (--depth < 0)
                    return false;
            }
            else if (part != ".")
            {
                depth++;
            }
        }

        // A path made only of "." parts, such as "./", also passes, because it stays at the
        // starting depth.
        return true;
    }

    // Empty or "public" are accepted as they are; otherwise only a DNS name or an
    // IPv4 address written in its usual form is allowed.
    public static bool IsValidGameAddress(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return true;

        string trimmed = value.Trim();
        if (trimmed.Equals("public", StringComparison.OrdinalIgnoreCase))
            return true;

        // 253 characters is the longest DNS name.
        if (trimmed.Length > 253)
            return false;

        // An IPv4 text must print back identically once parsed, so any spelling that parses to the
        // same address in another form is refused. IPv6 and other host types fall to false.
        return Uri.CheckHostName(trimmed) switch
        {
            UriHostNameType.Dns => true,
            UriHostNameType.IPv4 => IPAddress.TryParse(trimmed, out var ip) && ip.ToString() == trimmed,
            _ => false
        };
    }

    private static void ValidatePort(int port, string name, List<string> errors)
    {
        if (port is < 1 or > 65535)
            errors.Add($"{name} must be between 1 and 65535.");
    }

    /// <summary>
    /// True for an HTTP(S) URL with a host, or for a text that is a hostname or IP address.
    /// </summary>
    private static bool IsValidHostOrUrl(string value)
    {
        string trimmed = value.Trim();

        // An http or https URL must carry a host. Any other text, including URLs with other
        // schemes, is tested as a bare hostname or IP address and fails as Unknown.
        if (Uri.TryCreate(trimmed, UriKind.Absolute, out var uri)
            && uri.Scheme is "http" or "https")
            return !string.IsNullOrWhiteSpace(uri.Host);

        return Uri.CheckHostName(trimmed) != UriHostNameType.Unknown;
    }

    private static bool IsPortAvailable(int port)
    {
        try
        {
            // Only IPv4 loopback is tried, and any SocketException from Start counts as the port
            // being in use. The using statement releases the listener as soon as the method
            // returns.
            using var v4 = new TcpListener(IPAddress.Loopback, port);
            v4.Start();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
