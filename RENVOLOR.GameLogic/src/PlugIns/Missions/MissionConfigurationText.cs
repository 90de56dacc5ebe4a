/*
 * Converts the free-text item and level-reward fields to typed lists and back. The Format methods
 * write invariant-culture text that the TryParse methods read again. Both parsers share Split,
 * which breaks on the given separator or a newline and drops blank, trimmed entries. A parse
 * returns false at the first bad entry: TryParseItems then keeps the items parsed before it, while
 * TryParsePairs returns an empty list.
 */
using System.Globalization;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

/// <summary>
/// Converts free-text configuration fields into typed reward data.
/// Items: <c>group number [level] [count]</c>, separated by newlines or <c>;</c>.
/// Level pairs: <c>2:300, 4:1000</c> (ladder level, coins).
/// </summary>
public static class MissionConfigurationText
{
    // ------------------------------------------------------------------
    // Items.
    // ------------------------------------------------------------------

    public static string FormatItems(IEnumerable<MissionItemReward> items) =>
        string.Join("; ", items.Select(i => FormattableString.Invariant($"{i.Group} {i.Number} {i.Level} {i.Count}")));

    /// <summary>
    /// Within an entry, fields split on spaces, tabs or commas, so "14 13 0 5" and "14,13" both
    /// parse; the second gets level 0 and count 1. Null or empty text yields an empty list and
    /// true.
    /// </summary>
    public static bool TryParseItems(string? text, out List<MissionItemReward> items)
    {
        items = new List<MissionItemReward>();
        foreach (var line in Split(text, ';'))
        {
            var parts = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length is < 2 or > 4)
                return false;
            if (!short.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var group) ||
                !short.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
                return false;

            byte level = 0;
            var count = 1;
            // The accepted ranges are group 0–15, number 0–511, level 0–15 and count 1–50. A level
            // above 255 already fails the byte parse.
            if ((parts.Length > 2 && !byte.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out level)) ||
                (parts.Length > 3 && !int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out count)) ||
                group is < 0 or > 15 || number is < 0 or > 511 || level > 15 || count < 1 || count > 50)
                return false;

            items.Add(new MissionItemReward { Group = group, Number = number, Level = level, Count = count });
        }
        return true;
    }

    // ------------------------------------------------------------------
    // Level rewards.
    // ------------------------------------------------------------------

    public static string FormatPairs(IEnumerable<(int Key, int Value)> pairs) =>
        string.Join(", ", pairs.OrderBy(p => p.Key).Select(p => FormattableString.Invariant($"{p.Key}:{p.Value}")));

    /// <summary>
    /// Keys must lie in 1..maximumNumber and values in 0..1,000,000. A repeated key keeps its last
    /// value, and pairs come out in ascending key order. For example, "4:1000, 2:300, 4:500" gives
    /// (2,300), (4,500).
    /// </summary>
    public static bool TryParsePairs(string? text, int maximumNumber, out List<(int Key, int Value)> pairs)
    {
        var dictionary = new SortedDictionary<int, int>();
        pairs = new List<(int, int)>();
        foreach (var line in Split(text, ','))
        {
            var parts = line.Split(':', StringSplitOptions.TrimEntries);
            if (parts.Length != 2 ||
                !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var key) ||
                !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ||
                key is < 1 || key > maximumNumber || value is < 0 or > 1_000_000)
                return false;
            dictionary[key] = value;
        }
        pairs = dictionary.Select(p => (p.Key, p.Value)).ToList();
        return true;
    }

    /// <summary>
    /// Trimming also strips a trailing '\r' left by splitting "\r\n" on '\n', so Windows line
    /// endings parse.
    /// </summary>
    private static IEnumerable<string> Split(string? text, char separator) =>
        (text ?? string.Empty).Split(new[] { separator, '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
}
