/*
 * Renders a grid of tiles that link between admin panels, one per season panel, plus a link to the
 * season management page and a closing shared-settings tile. On initialization it loads host
 * settings, falling back to defaults when no settings service is registered or loading fails with
 * an I/O, access or JSON error. It passes those settings, the current season instance and the
 * navigation URIs to SeasonPanels.ForRequest. The resulting list, held in _panels, drives each
 * render: a panel without a URL becomes a disabled tile, and the current panel links to an anchor
 * on this page.
 */
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RENVOLOR.Web.AdminPanel.Components.Dashboard;

/// <summary>
/// Lets an admin jump between admin panels.
/// </summary>
[Authorize]
public class SeasonChooser : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute on each element so that stylesheet rules scoped to this
    /// attribute apply only here.
    /// </summary>
    private const string CssScope = "b-t0569gh7km";

    /// <summary>
    /// Starts as an empty array so the render loop and SharedSettingsUrl never receive null.
    /// </summary>
    private IReadOnlyList<SeasonPanel> _panels = Array.Empty<SeasonPanel>();

    [Inject]
    private NavigationManager Navigation { get; set; } = default!;

    [Inject]
    private IServiceProvider Services { get; set; } = default!;

    protected override void OnInitialized()
    {
        var requestUri = new Uri(Navigation.Uri);
        HostSettings settings;

        try
        {
            // GetService returns null when the interface is not registered; the null-conditional
            // chain then yields a default HostSettings, so the chooser still renders without the
            // service.
            settings = (Services.GetService(typeof(IHostSettingsService)) as IHostSettingsService)?.Load() ?? new HostSettings();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or System.Text.Json.JsonException)
        {
            // Only I/O, permission and JSON failures are absorbed here; any other exception from
            // Load propagates out of initialization.
            settings = new HostSettings();
        }

        // Computed once per component instance; later renders reuse this list and do not rebuild
        // it.
        _panels = SeasonPanels.ForRequest(RenvolorSeasonInstance.Current, settings, Navigation.BaseUri, Navigation.Uri);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "season-chooser");
        builder.AddAttribute(2, "aria-label", Resources.SeasonChooserTitle);
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex align-items-center justify-content-between flex-wrap gap-2 mb-2");
        builder.AddAttribute(6, CssScope);
        builder.OpenElement(7, "h2");
        builder.AddAttribute(8, "class", "season-chooser-title mb-0");
        builder.AddAttribute(9, CssScope);
        builder.AddContent(10, Resources.SeasonChooserTitle);
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n        ");
        builder.OpenElement(12, "a");
        builder.AddAttribute(13, "class", "btn btn-sm btn-outline-primary");
        builder.AddAttribute(14, "id", "season-manage-link");
        // A relative href, resolved by the browser against the page's base URI.
        builder.AddAttribute(15, "href", "seasons");
        builder.AddAttribute(16, CssScope);
        builder.AddContent(17, Resources.SeasonsManageLink);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(18, "\n    ");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "season-chooser-grid");
        builder.AddAttribute(21, CssScope);

        foreach (var panel in _panels)
        {
            // Any season key other than "s9" or "arena" gets the season six name and hint,
            // including keys not listed here.
            var name = panel.Season switch
            {
                "s9" => Resources.SeasonNineButton,
                "arena" => Resources.ArenaButton,
                _ => Resources.SeasonSixButton,
            };
            var hint = panel.Season switch
            {
                "s9" => Resources.SeasonNineButtonHint,
                "arena" => Resources.ArenaButtonHint,
                _ => Resources.SeasonSixButtonHint,
            };

            // A null URL marks a panel that cannot be reached; it renders as a non-clickable div
            // marked aria-disabled instead of a link.
            if (panel.Url is null)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", $"season-button season-{panel.Season} is-off");
                builder.AddAttribute(24, "id", $"season-button-{panel.Season}");
                builder.AddAttribute(25, "aria-disabled", "true");
                builder.AddAttribute(26, CssScope);
                builder.OpenElement(27, "span");
                builder.AddAttribute(28, "class", "season-button-name");
                builder.AddAttribute(29, CssScope);
                builder.AddContent(30, name);
                builder.CloseElement();
                builder.AddMarkupContent(31, "\n                    ");
                builder.OpenElement(32, "span");
                builder.AddAttribute(33, "class", "season-button-hint");
                builder.AddAttribute(34, CssScope);
                // Only the arena panel has its own "off" text; every other unreachable panel shows
                // the season nine off text.
                builder.AddContent(35, panel.Season == "arena" ? Resources.ArenaOff : Resources.SeasonNineOff);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(36, "a");
                // For a panel that is not current, the interpolated null leaves a trailing space
                // in the class list, which browsers ignore.
                builder.AddAttribute(37, "class", $"season-button season-{panel.Season} {(panel.IsCurrent ? "is-current" : null)}");
                builder.AddAttribute(38, "id", $"season-button-{panel.Season}");
                // The current panel points at the #season-pages anchor on this page rather than
                // reloading its own URL.
                builder.AddAttribute(39, "href", panel.IsCurrent ? "#season-pages" : panel.Url);
                builder.AddAttribute(40, CssScope);
                builder.OpenElement(41, "span");
                builder.AddAttribute(42, "class", "season-button-name");
                builder.AddAttribute(43, CssScope);
                builder.AddContent(44, name);
                builder.CloseElement();
                builder.AddMarkupContent(45, "\n                    ");
                builder.OpenElement(46, "span");
                builder.AddAttribute(47, "class", "season-button-hint");
                builder.AddAttribute(48, CssScope);
                builder.AddContent(49, hint);
                builder.CloseElement();
                if (panel.IsCurrent)
                {
                    builder.OpenElement(50, "span");
                    builder.AddAttribute(51, "class", "season-button-here");
                    builder.AddAttribute(52, CssScope);
                    builder.AddContent(53, Resources.SeasonYouAreHere);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
        }

        // The shared-settings tile is rendered after the loop even when _panels is empty; its URL
        // is derived from the panel list by SeasonPanels.SharedSettingsUrl.
        builder.OpenElement(54, "a");
        builder.AddAttribute(55, "class", "season-button season-shared");
        builder.AddAttribute(56, "id", "season-button-shared");
        builder.AddAttribute(57, "href", SeasonPanels.SharedSettingsUrl(_panels));
        builder.AddAttribute(58, CssScope);
        builder.OpenElement(59, "span");
        builder.AddAttribute(60, "class", "season-button-name");
        builder.AddAttribute(61, CssScope);
        builder.AddContent(62, Resources.SharedSettingsButton);
        builder.CloseElement();
        builder.AddMarkupContent(63, "\n            ");
        builder.OpenElement(64, "span");
        builder.AddAttribute(65, "class", "season-button-hint");
        builder.AddAttribute(66, CssScope);
        builder.AddContent(67, Resources.SharedSettingsButtonHint);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
