namespace RENVOLOR.Interfaces;

using System;

/// <summary>Where product UI/control code looks for the developer registry. It is a product
/// capability for every customer; setting <see cref="EnvironmentVariableName"/> to off/none/empty disables it.</summary>
public static class DeveloperHubAddress
{
    public const string Default = "https://developer-hub.example";
    public const string EnvironmentVariableName = "RENVOLOR_DEVELOPER_HUB";

    public static string Url => Resolve(Environment.GetEnvironmentVariable(EnvironmentVariableName));
    /// <summary>
    /// An empty Url yields empty endpoints instead of a bare relative path.
    /// </summary>
    public static string LatestRelease => Url.Length == 0 ? string.Empty : Url + "/api/latest";
    public static string UpdateCheck => Url.Length == 0 ? string.Empty : Url + "/api/update-check";

    public static string Resolve(string? value)
    {
        // Only an unset variable gives Default. Empty or whitespace trims to empty and disables
        // the hub, as "off" or "none" do in any case.
        if (value is null) return Default;
        var trimmed = value.Trim().TrimEnd('/');
        return trimmed.Equals("off", StringComparison.OrdinalIgnoreCase) || trimmed.Equals("none", StringComparison.OrdinalIgnoreCase)
            ? string.Empty : trimmed;
    }
}
