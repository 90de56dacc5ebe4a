using System.Globalization;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Bilingual host-season scope badge.</summary>
public sealed record AdminNavScopeBadge(string Kind, string TextEn, string TextVi)
{
    /// <summary>Common shell for bundles that apply to every host season.</summary>
    public static AdminNavScopeBadge Shared { get; } = new("shared", "Shared · all seasons", "Dùng chung · mọi mùa");

    /// <summary>Selected-season bundle shell.</summary>
    public static AdminNavScopeBadge ThisSeason { get; } = new("season", "This season only", "Chỉ mùa đang chọn");

    /// <summary>Badge text in the current UI language.</summary>
    public string LocalizedText => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase)
                                    ? TextVi
                                    : TextEn;

    /// <summary>Returns a user-facing scope badge for one tool entry.</summary>
    public static AdminNavScopeBadge For(AdminNavEntry entry)
    {
        // A null entry throws here before Scope is read.
        ArgumentNullException.ThrowIfNull(entry);

        // Shared wins over any season list. Exactly one listed season gives that season's badge,
        // while an empty or longer list gives ThisSeason. ForSeason matches "s9" and "arena"
        // case-sensitively, and any other value, including "S9", shows the Season 6.3 badge. It
        // builds a new badge on every call, but records compare by value, so equal badges still
        // test equal.
        return entry.Scope switch
        {
            AdminNavScope.Shared => Shared,
            _ when entry.OnlySeasons is [var onlySeason] => ForSeason(onlySeason),
            _ => ThisSeason,
        };
    }

    /// <summary>Returns the shell and badge display text for one host-season value.</summary>
    public static AdminNavScopeBadge ForSeason(string season) => season switch
    {
        "s9" => new("s9", "Season 9 only", "Chỉ Season 9"),
        "arena" => new("arena", "Arena only", "Chỉ Đấu trường"),
        _ => new("s6", "Season 6.3 only", "Chỉ Season 6.3"),
    };

    /// <summary>Stable visual kind value.</summary>
    public string Kind { get; init; } = Kind;

    /// <summary>English badge text.</summary>
    public string TextEn { get; init; } = TextEn;

    /// <summary>Vietnamese badge text.</summary>
    public string TextVi { get; init; } = TextVi;
}
