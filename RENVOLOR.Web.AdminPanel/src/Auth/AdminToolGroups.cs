/*
 * Checks and applies a comma-separated tool allow-list from a claim. A blank value allows every
 * tool, the exact DenyAllSentinel word allows none, and entries ending in "_*" match by prefix.
 * Allows calls IsValid first, so a malformed list denies everything.
 */
namespace RENVOLOR.Web.AdminPanel.Auth;

public static class AdminToolGroups
{
    public const string DenyAllSentinel = "none";
    public static string ClaimType => "renvolor:allowed-mcp-tools";

    public static bool IsValid(string? value)
    {
        if (string.IsNullOrWhiteSpace(value) || string.Equals(value.Trim(), DenyAllSentinel, StringComparison.Ordinal))
        {
            return true;
        }
        return value.Length <= 1000 && value.Split(',').All(part =>
        {
            var t = part.Trim();
            // Only the "*" is removed, so "log_*" is checked as "log_". Its trailing underscore
            // then satisfies the underscore rule.
            if (t.EndsWith("_*", StringComparison.Ordinal)) t = t[..^1];
            return t.Length >= 3 && t.Contains('_', StringComparison.Ordinal) && t[0] is >= 'a' and <= 'z' && t.All(c => c is >= 'a' and <= 'z' or '_');
        });
    }

    public static bool Allows(string? value, string tool)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return true;
        }
        if (string.Equals(value.Trim(), DenyAllSentinel, StringComparison.Ordinal))
        {
            return false;
        }
        // Pattern "log_*" matches "log_read" through the prefix "log_". Any other entry must equal
        // the tool name exactly, including case.
        return IsValid(value) && value.Split(',', StringSplitOptions.TrimEntries)
            .Any(pattern => pattern.EndsWith("_*", StringComparison.Ordinal) ? tool.StartsWith(pattern[..^1], StringComparison.Ordinal) : tool.Equals(pattern, StringComparison.Ordinal));
    }
}
