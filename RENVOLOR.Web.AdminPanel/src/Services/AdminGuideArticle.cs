/*
 * Holds one admin-guide entry in English and Vietnamese; each Localized property rechecks the
 * current UI culture on every read and returns the Vietnamese text when its two-letter language is
 * "vi", otherwise English.
 */
namespace RENVOLOR.Web.AdminPanel.Services;

public sealed record AdminGuideArticle(
    string Id,
    string Category,
    bool IsRecipe,
    string TitleEn,
    string TitleVi,
    string SummaryEn,
    string SummaryVi,
    string BodyEn,
    string BodyVi,
    params string[] RelatedRoutes)
{
    public string LocalizedTitle
        => IsVi() ? TitleVi : TitleEn;

    public string LocalizedSummary
        => IsVi() ? SummaryVi : SummaryEn;

    public string LocalizedBody
        => IsVi() ? BodyVi : BodyEn;

    private static bool IsVi()
        => System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase);
}
