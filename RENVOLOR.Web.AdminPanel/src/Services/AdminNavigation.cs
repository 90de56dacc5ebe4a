using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENVOLOR.DataModel;

namespace RENVOLOR.Web.AdminPanel.Services
{
    /// <summary>
    /// One page of the admin panel, as the side menu and the Ctrl+K search see it.
    /// Constructing one with only the route, group, icon and title is enough: the
    /// optional members add deeper coverage for search, allow a per-season
    /// placement and provide translations; languages beyond English and Vietnamese
    /// fall back to the English text, which is the readable default.
    /// </summary>
    public sealed record AdminNavEntry(
        string Route,
        string GroupId,
        string Icon,
        string TitleEn,
        string TitleVi,
        string DescriptionEn,
        string DescriptionVi,
        params string[] RelatedRoutes)
    {
        /// <summary>The section heading in English.</summary>
        public string? SectionEn { get; init; }

        /// <summary>The section heading in Vietnamese; laid with <see cref="SectionEn"/>.</summary>
        public string? SectionVi { get; init; }

        /// <summary>
        /// The section heading for the language in effect, or <c>null</c> when the
        /// entry carries none. Languages other than Vietnamese get the English text.
        /// </summary>
        public string? LocalizedSection =>
            SectionEn is null ? null : Translate(SectionEn, SectionVi ?? SectionEn, null, null);

        /// <summary>Optional extra words that make the entry searchable.</summary>
        public string? SearchKeywords { get; init; }

        /// <summary>
        /// Where the entry lives: for every season, or only within the selected
        /// season. Defaults to the selected season.
        /// </summary>
        public AdminNavScope Scope { get; init; } = AdminNavScope.ThisSeason;

        /// <summary>
        /// When set, the entry appears only while one of these season folder names
        /// is selected.
        /// </summary>
        public IReadOnlyList<string>? OnlySeasons { get; init; }

        /// <summary>
        /// Laid with <see cref="OnlySeasons"/>: when set, the entry is dropped
        /// from the menu whenever another season is selected instead of shown as
        /// unavailable. For a page whose target season simply does not exist on
        /// the other seasons.
        /// </summary>
        public bool HiddenOnOtherSeasons { get; init; }

        /// <summary>Translation into German; laid next to <see cref="TitleEn"/> and <see cref="TitleVi"/>.</summary>
        public string? TitleDe { get; init; }

        /// <summary>Translation into simplified Chinese; laid with <see cref="TitleEn"/>.</summary>
        public string? TitleZh { get; init; }

        /// <summary>Translation into German; laid with <see cref="DescriptionEn"/> and <see cref="DescriptionVi"/>.</summary>
        public string? DescriptionDe { get; init; }

        /// <summary>Translation into simplified Chinese; laid with <see cref="DescriptionEn"/>.</summary>
        public string? DescriptionZh { get; init; }

        /// <summary>The title for the language in effect, always present.</summary>
        public string LocalizedTitle => Translate(TitleEn, TitleVi, TitleDe, TitleZh);

        /// <summary>The description for the language in effect, possibly <c>null</c>.</summary>
        public string? LocalizedDescription =>
            Translate(DescriptionEn, DescriptionVi, DescriptionDe, DescriptionZh);

        /// <summary>
        /// True when the entry belongs in the side menu and in search while the
        /// named season is selected.
        /// </summary>
        /// <param name="season">The folder name of the selected season.</param>
        public bool IsShownIn(string season)
        {
            // The list is read once, so the null test and the Contains call below see the same
            // value.
            var onlySeasons = OnlySeasons;
            // Three cases show the entry. It has no season limit. It is limited but not hidden, so
            // other seasons still list it and the menu decides how to mark it unavailable. Or the
            // selected season is in the list. The match is ordinal and case-sensitive: with
            // OnlySeasons ["S6"], hidden, a selection of "s6" hides the entry. An empty list with
            // HiddenOnOtherSeasons set hides the entry on every season.
            return onlySeasons is null || !HiddenOnOtherSeasons
                || onlySeasons.Contains(season, System.StringComparer.Ordinal);
        }

        /// <summary>Picks the text of the language in effect: Vietnamese, German and Simplified
        /// Chinese (both falling back to English), and otherwise English.</summary>
        /// <param name="en">English text.</param>
        /// <param name="vi">Vietnamese text.</param>
        /// <param name="de">German text, or <c>null</c> to fall back to English.</param>
        /// <param name="zh">Simplified Chinese text, or <c>null</c> to fall back to English.</param>
        private static string Translate(string en, string vi, string? de, string? zh)
        {
            // The culture is read on every call, so each Localized property follows the UI culture
            // in effect when it is read, not when the entry was built. Region is dropped: "vi-VN"
            // gives "vi". Traditional Chinese cultures also give "zh", so they receive the
            // simplified Chinese text. The invariant culture gives "iv" and falls to English.
            var language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Vietnamese has no English fallback here. Callers whose Vietnamese text may be absent
            // must substitute it before calling, as LocalizedSection does with SectionVi ??
            // SectionEn. The match is exact, which works because the two-letter name comes
            // lowercase.
            return language switch
            {
                "vi" => vi,
                "de" => de ?? en,
                "zh" => zh ?? en,
                _ => en,
            };
        }
    }

    /// <summary>
    /// One titled group of pages in the side menu.
    /// </summary>
    public sealed record AdminNavGroup(
        string Id,
        string Icon,
        string NameEn,
        string NameVi,
        IReadOnlyList<AdminNavEntry> Entries)
    {
        /// <summary>The group name in the language in effect.</summary>
        public string LocalizedName =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", System.StringComparison.OrdinalIgnoreCase)
                ? NameVi
                : NameEn;
    }
}
