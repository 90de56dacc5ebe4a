using System.Runtime.InteropServices;

/// <summary>
/// The rules an update's file paths must keep: relative, forward slashes only, no climbing out of the
/// RENVOLOR folder and no link out of it, one entry per file, and a release built for this computer.
/// </summary>
internal static class UpdatePaths
{
    /// <summary>What is wrong with a manifest-relative path, or null when it can be used.</summary>
    public static string? Problem(string? relative)
    {
        if (string.IsNullOrWhiteSpace(relative)) return "an empty path";
        if (relative.Any(char.IsControl)) return "a control character in " + relative;
        if (relative.Contains('\\')) return "a backslash in " + relative;
        if (relative.StartsWith('/') || relative.Contains(':')) return "an absolute path " + relative;
        foreach (var segment in relative.Split('/'))
        {
            if (segment.Length == 0) return "an empty folder name in " + relative;
            if (segment is "." or "..") return "a '" + segment + "' folder in " + relative;
        }

        return null;
    }

    /// <summary>
    /// The first problem of a file list, or null: every path usable, no path twice (ignoring case, as
    /// Windows does), and every hash 64 hex digits.
    /// </summary>
    public static string? CheckFiles(IEnumerable<UpdateFile> files)
    {
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var file in files)
        {
            if (Problem(file.Path) is { } problem) return "the file list names " + problem;
            if (!seen.Add(file.Path)) return "the file list names " + file.Path + " twice";
            if (file.Sha256 is not { Length: 64 } || !file.Sha256.All(Uri.IsHexDigit)) return "the file list has no valid hash for " + file.Path;
            if (file.Size < 0) return "the file list gives " + file.Path + " a negative size";
        }

        return null;
    }

    /// <summary>
    /// Files the host edits itself (its licence and its web application settings): an update never
    /// overwrites them once they exist.
    /// </summary>
    public static bool IsHostMutable(string relative)
    {
        var name = relative.Split('/')[^1];
        return name.Equals("license.renvolor", StringComparison.OrdinalIgnoreCase)
            || (name.StartsWith("appsettings", StringComparison.OrdinalIgnoreCase) && name.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// True when <paramref name="full"/> or any folder between it and <paramref name="root"/> is a
    /// symbolic link or reparse point, so writing there could land outside the RENVOLOR folder.
    /// </summary>
    public static bool GoesThroughLink(string root, string full)
    {
        var rootFull = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
        for (var current = Path.GetFullPath(full); current.Length > rootFull.Length; current = Path.GetDirectoryName(current)!)
        {
            var info = new FileInfo(current);
            if (info.LinkTarget is not null) return true;
            if (info.Exists || Directory.Exists(current))
            {
                if ((File.GetAttributes(current) & FileAttributes.ReparsePoint) != 0) return true;
            }
        }

        return false;
    }

    /// <summary>Whether a release built for this platform and architecture runs on this computer.</summary>
    public static bool FitsThisComputer(string platform, string architecture)
    {
        var platformFits = platform.ToLowerInvariant() switch
        {
            "windows" or "win" => OperatingSystem.IsWindows(),
            "linux" => OperatingSystem.IsLinux(),
            "osx" or "macos" => OperatingSystem.IsMacOS(),
            _ => false,
        };
        return platformFits && string.Equals(architecture, RuntimeInformation.OSArchitecture.ToString(), StringComparison.OrdinalIgnoreCase);
    }
}
