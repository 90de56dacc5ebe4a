/*
 * Renders an administrator page that lists guide articles from AdminGuideCatalog, narrowed by a
 * free-text query and a category filter. The query is seeded once from the "q" query-string value
 * in OnParametersSet and then replaced on each input event of the search box. The filter is set by
 * three buttons. On every render, FilteredArticles runs the catalog search again and keeps
 * articles by their IsRecipe flag, so no result is stored between renders. All fixed text goes
 * through L, and each article's related routes become link buttons labelled from AdminNavCatalog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Searchable manual and recipes for administrators.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/admin-guide")]
public class AdminGuide: ComponentBase
{
    /// <summary>
    /// Bound from the "q" query-string parameter; it is only read to seed _query and is never
    /// written back.
    /// </summary>
    [SupplyParameterFromQuery(Name = "q")]
    private string? InitialQuery { get; set; }

    /// <summary>
    /// Current search text; it drives both the catalog search and whether the Clear button is
    /// rendered.
    /// </summary>
    private string _query = string.Empty;
    /// <summary>
    /// Only "all", "recipes" or "host" are assigned, by the three filter buttons; any other value
    /// would fall to the default arm and keep every article.
    /// </summary>
    private string _filter = "all";

    /// <summary>
    /// Evaluated lazily each time it is enumerated, so the search runs once per render from the
    /// loop in BuildRenderTree. With _filter "host", only articles whose IsRecipe is false remain;
    /// with "recipes", only those where it is true.
    /// </summary>
    private IEnumerable<AdminGuideArticle> FilteredArticles =>
        AdminGuideCatalog.Search(_query).Where(a => _filter switch
        {
            "recipes" => a.IsRecipe,
            "host"    => !a.IsRecipe,
            _         => true
        });

    protected override void OnParametersSet()
    {
        // The empty-_query check stops a later parameter update from overwriting text the user has
        // typed. A whitespace-only "q" is ignored, and "?q= backup " becomes "backup".
        if (!string.IsNullOrWhiteSpace(InitialQuery) && string.IsNullOrEmpty(_query))
            _query = InitialQuery.Trim();
    }

    /// <summary>
    /// Chooses Vietnamese when the current UI culture's two-letter language name is "vi" in any
    /// letter case, for example "vi-VN". Every other culture, including the invariant one, gets the
    /// English text.
    /// </summary>
    private static string L(string en, string vi)
    {
        if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase))
            return vi;
        return en;
    }

    private void OnQueryInput(ChangeEventArgs args)
    {
        // Runs on every keystroke because it is bound to oninput, not onchange. A null event value
        // becomes an empty string, which also hides the Clear button.
        _query = args.Value?.ToString() ?? string.Empty;
    }

    private void ClearQuery()
    {
        // After the click handler the component re-renders, so the Clear button disappears and the
        // full search result returns.
        _query = string.Empty;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals tied to their place in the source, which lets
        // Blazor's diffing match frames between renders. Loop bodies reuse the same numbers for
        // each item.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, L("Admin guide & recipes", "Cẩm nang quản trị & công thức"));
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");

        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", L("Admin guide", "Cẩm nang quản trị"));
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n\n");

        // Header with title, intro and help
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "mb-2");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(13, "h1");
        builder.AddAttribute(14, "class", "mb-0");
        builder.AddContent(15, L("Admin guide & operational recipes", "Cẩm nang quản trị & hướng dẫn nhanh"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(16, "\n    ");
        builder.OpenElement(17, "p");
        builder.AddAttribute(18, "class", "text-muted");
        builder.AddContent(19, L("Searchable host manual, step-by-step configuration recipes, and links to every management page.", "Tài liệu dành riêng cho quản trị viên kèm tìm kiếm, công thức thao tác nhanh và liên kết trực tiếp."));
        builder.CloseElement();
        builder.AddMarkupContent(20, "\n\n");
        builder.OpenComponent<PageHelp>(21);
        builder.AddComponentParameter(22, "Summary", L("Search the guide, or follow a recipe step by step.", "Tìm trong cẩm nang, hoặc làm theo từng bước của một hướng dẫn."));
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(24, "strong");
            help.AddContent(25, L("Admin Guide tips:", "Mẹo tra cứu nhanh:"));
            help.CloseElement();
            help.AddMarkupContent(26, "\n    ");
            help.OpenElement(27, "ul");
            help.AddAttribute(28, "class", "mb-0 mt-1");
            help.OpenElement(29, "li");
            help.AddContent(30, L("Press Ctrl+K anywhere in AdminPanel to search guide articles alongside pages, players, items, and settings.", "Nhấn Ctrl+K ở bất kỳ đâu để tìm bài hướng dẫn cùng trang, người chơi, vật phẩm và cài đặt."));
            help.CloseElement();
            help.AddMarkupContent(31, "\n        ");
            help.OpenElement(32, "li");
            help.AddContent(33, L("Recipes walk you through multi-step tasks such as weekend 2x EXP events, compensation batches, or server imports.", "Phần Công thức hướng dẫn từng bước các tác vụ nhiều bước như sự kiện x2 cuối tuần hoặc nhập dữ liệu server."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(34, "\n\n");

        // Search box
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "input-group mb-3");
        builder.AddMarkupContent(37, "<span class=\"input-group-text\"><span class=\"oi oi-magnifying-glass\" aria-hidden=\"true\"></span></span>\n    ");
        builder.OpenElement(38, "input");
        builder.AddAttribute(39, "type", "search");
        builder.AddAttribute(40, "id", "admin-guide-search");
        builder.AddAttribute(41, "class", "form-control");
        builder.AddAttribute(42, "placeholder", L("Search admin recipes, boss rules, reset tiers, backups...", "Tìm công thức, cấu hình boss, bảng reset, sao lưu..."));
        // Written one way from _query. The box stays in step only because OnQueryInput updates
        // _query on each input.
        builder.AddAttribute(43, "value", _query);
        // A callback created with this as receiver makes the component re-render after the
        // handler, which re-runs FilteredArticles for the new text.
        builder.AddAttribute(44, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnQueryInput));
        builder.CloseElement();
        // The Clear button is only emitted while there is search text, so it can never clear an
        // already empty query.
        if (!string.IsNullOrEmpty(_query))
        {
            builder.OpenElement(45, "button");
            builder.AddAttribute(46, "type", "button");
            builder.AddAttribute(47, "class", "btn btn-outline-secondary");
            builder.AddAttribute(48, "title", L("Clear the guide search filter", "Xóa từ khóa tìm kiếm"));
            builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearQuery));
            builder.AddContent(50, L("Clear", "Xóa"));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(51, "\n\n");

        // Filter buttons
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "d-flex flex-wrap gap-2 mb-3");
        builder.OpenElement(54, "button");
        builder.AddAttribute(55, "type", "button");
        // The active filter gets the filled primary style, and the other two buttons stay
        // outlined.
        builder.AddAttribute(56, "class", "btn btn-sm " + (_filter == "all" ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(57, "title", L("Show all guide sections", "Hiện toàn bộ mục hướng dẫn"));
        // Only the field is set here. The re-render that the callback triggers recomputes the list
        // and the button styles.
        builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _filter = "all"; }));
        builder.AddContent(59, L("All", "Tất cả"));
        builder.CloseElement();
        builder.AddMarkupContent(60, "\n    ");
        builder.OpenElement(61, "button");
        builder.AddAttribute(62, "type", "button");
        builder.AddAttribute(63, "class", "btn btn-sm " + (_filter == "recipes" ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(64, "title", L("Show step-by-step admin recipes", "Hiện các công thức thao tác nhanh"));
        builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _filter = "recipes"; }));
        builder.AddContent(66, L("Recipes", "Công thức nhanh"));
        builder.CloseElement();
        builder.AddMarkupContent(67, "\n    ");
        builder.OpenElement(68, "button");
        builder.AddAttribute(69, "type", "button");
        builder.AddAttribute(70, "class", "btn btn-sm " + (_filter == "host" ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(71, "title", L("Show host architecture and reference sections", "Hiện tài liệu tham khảo hệ thống"));
        builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _filter = "host"; }));
        builder.AddContent(73, L("Host reference", "Tài liệu hệ thống"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(74, "\n\n");

        // Article cards
        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "row g-3");
        builder.AddAttribute(77, "id", "admin-guide-articles");
        foreach (var article in FilteredArticles)
        {
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "col-12 col-lg-6");
            builder.OpenElement(80, "article");
            builder.AddAttribute(81, "class", "card h-100");
            // Writes the article id into the markup so each card can be found by its id.
            builder.AddAttribute(82, "data-guide-id", article.Id);

            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "card-header d-flex justify-content-between align-items-center");
            builder.OpenElement(85, "strong");
            builder.AddContent(86, article.LocalizedTitle);
            builder.CloseElement();
            builder.AddMarkupContent(87, "\n                    ");
            builder.OpenElement(88, "span");
            builder.AddAttribute(89, "class", "badge " + (article.IsRecipe ? "text-bg-success" : "text-bg-secondary"));
            builder.AddContent(90, article.IsRecipe ? L("Recipe", "Công thức") : L("Reference", "Tham khảo"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(91, "\n                ");

            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "card-body d-flex flex-column gap-2");
            builder.OpenElement(94, "p");
            builder.AddAttribute(95, "class", "text-muted mb-1");
            builder.AddContent(96, article.LocalizedSummary);
            builder.CloseElement();
            builder.AddMarkupContent(97, "\n                    ");
            // Inside a pre element, pre-wrap keeps the body's own line breaks but still wraps long
            // lines. Inheriting the font stops it from switching to monospace.
            builder.OpenElement(98, "pre");
            builder.AddAttribute(99, "class", "mb-2");
            builder.AddAttribute(100, "style", "white-space:pre-wrap;font-family:inherit;background:rgba(0,0,0,.04);padding:8px;border-radius:6px");
            builder.AddContent(101, article.LocalizedBody);
            builder.CloseElement();
            // Articles with no related routes get no empty link container.
            if (article.RelatedRoutes.Length != 0)
            {
                builder.OpenElement(102, "div");
                builder.AddAttribute(103, "class", "mt-auto d-flex flex-wrap gap-1");
                foreach (var route in article.RelatedRoutes)
                {
                    // When the route is not in the navigation catalog, entry is null and the raw
                    // route string becomes the button label.
                    var entry = AdminNavCatalog.FindByRoute(route);
                    builder.OpenElement(104, "a");
                    builder.AddAttribute(105, "class", "btn btn-sm btn-outline-primary");
                    builder.AddAttribute(106, "href", route);
                    builder.AddContent(107, entry?.LocalizedTitle ?? route);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
