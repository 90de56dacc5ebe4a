using System;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// Renders the small "shared" / "season" badge of a sidebar entry: it shows whether the feature is one copy shared by
/// every season or saved separately for the season of this admin panel.
/// </summary>
[Authorize]
public class ScopeBadge : ComponentBase
{
    /// <summary>The nav entry's scope badge; <c>null</c> renders nothing.</summary>
    [Parameter] public AdminNavScopeBadge? Badge { get; set; }

    /// <summary>The markup id of the span.</summary>
    [Parameter] public string? Id { get; set; }

    /// <summary>
    /// Vietnamese only when the current UI culture's two-letter language is "vi", in any case;
    /// English otherwise.
    /// </summary>
    private static string L(string en, string vi) =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>
    /// Only "shared" and "season" have their own tooltip. Any other kind gets the generic text.
    /// </summary>
    private static string TitleOf(AdminNavScopeBadge badge) => badge.Kind switch
    {
        "shared" => L("One copy for every season: changing it here changes it for Season 6.3, Season 9 and the Arena.",
            "Một bản cho mọi mùa: đổi ở đây là đổi cho Season 6.3, Season 9 và Đấu trường."),
        "season" => L("Saved for the season of this admin panel only; each season has its own.",
            "Chỉ lưu cho mùa của trang quản trị này; mỗi mùa có bản riêng."),
        _ => L("Used by that season's game program only.", "Chỉ chương trình game của mùa đó dùng."),
    };

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        AdminNavScopeBadge? badge = Badge;
        // A null Badge renders nothing, not even an empty span.
        if (badge != null)
        {
            __builder.OpenElement(0, "span");
            // Kind goes verbatim into the class suffix and data-scope, so the stylesheet must
            // match its exact spelling.
            __builder.AddAttribute(1, "class", "hn-scope-badge hn-scope-badge--" + badge.Kind);
            __builder.AddAttribute(2, "id", Id);
            __builder.AddAttribute(3, "data-scope", badge.Kind);
            __builder.AddAttribute(4, "title", TitleOf(badge));
            __builder.AddContent(5, badge.LocalizedText);
            __builder.CloseElement();
        }
    }
}
