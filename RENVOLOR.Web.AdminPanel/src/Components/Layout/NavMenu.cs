/*
 * Builds the side menu. During initialization it asks the authorization service which policies the
 * user passes. It combines those with whether a packet capture service is registered into a
 * visibility predicate, then fills the group list once. Each render reads the preferences for
 * favourites and open groups and works out the current page's group. The location and preference
 * events trigger a rerender and are detached in Dispose.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Web.AdminPanel.Components.Layout;

/// <summary>
/// The side menu: the pinned favourites, then every group of the page catalog (but the profile group, which
/// the profile menu shows) with the pages of it the admin may open here, followed by the configuration editors
/// of the group. The group of the current page is open; the others open and close on a click.
/// </summary>
[Authorize]
public class NavMenu : ComponentBase, IDisposable
{
    /// <summary>
    /// This list is filled once in OnInitializedAsync and not rebuilt on navigation. Changes to the
    /// user's permissions show only when the component is created again.
    /// </summary>
    private readonly List<(AdminNavGroup Group, List<NavEntry> Entries)> _groups = [];
    /// <summary>
    /// The predicate starts as hide-all, so a render that runs before initialization finishes shows
    /// no favourites.
    /// </summary>
    private Func<string, bool> _isVisible = _ => false;
    /// <summary>
    /// This stays Guid.Empty when no IDataSource&lt;GameConfiguration&gt; is registered. It is
    /// passed to ConfigNavMenu for both the editor links and the current-group lookup.
    /// </summary>
    private Guid _gameConfigurationId;
    private AdminNavigationPreferences? _preferences;

    [CascadingParameter]
    private Task<AuthenticationState>? AuthenticationStateTask { get; set; }

    [Inject]
    private IServiceProvider ServiceProvider { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// The service is resolved lazily. When no AdminNavigationPreferences service is registered, a
    /// fresh instance owned by this component is used instead.
    /// </summary>
    private AdminNavigationPreferences Preferences => _preferences ??= ServiceProvider.GetService<AdminNavigationPreferences>() ?? new();

    /// <inheritdoc />
    public void Dispose()
    {
        NavigationManager.LocationChanged -= OnLocationChanged;
        Preferences.Changed -= OnPreferencesChanged;
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // ConfigureAwait(true) keeps every continuation on the renderer's context, which is needed
        // because component fields are set after these awaits.
        await base.OnInitializedAsync().ConfigureAwait(true);
        NavigationManager.LocationChanged += OnLocationChanged;
        Preferences.Changed += OnPreferencesChanged;

        // Without an authentication state or an authorization service, the allowed set stays
        // empty.
        IReadOnlySet<string> allowed = new HashSet<string>();
        if (AuthenticationStateTask is not null && ServiceProvider.GetService<IAuthorizationService>() is { } authorization)
        {
            allowed = await AdminNavAccess.AllowedPoliciesAsync(authorization, (await AuthenticationStateTask.ConfigureAwait(true)).User).ConfigureAwait(true);
        }

        // This is true only when a packet capture service is registered. ExistsHere receives it to
        // decide whether a route exists in this host.
        var analyzer = ServiceProvider.GetService(typeof(RENVOLOR.Network.Analyzer.IPacketCaptureService)) is not null;
        _isVisible = route => AdminNavAccess.CanOpenUrl(route, allowed) && AdminNavAccess.ExistsHere(route, analyzer);
        if (ServiceProvider.GetService<IDataSource<GameConfiguration>>() is { } configurations)
        {
            _gameConfigurationId = (await configurations.GetOwnerAsync(default).ConfigureAwait(true)).GetId();
        }

        var season = AdminPanelSeason.Of(ServiceProvider);
        foreach (var group in AdminNavCatalog.Groups.Where(g => g.Id != LoginDisplay.ProfileGroupId))
        {
            var entries = group.Entries
                .Where(e => e.IsShownIn(season) && _isVisible(e.Route))
                .Select(ToNavEntry)
                .Concat(ConfigNavMenu.EntriesFor(group.Id, _gameConfigurationId).Where(e => _isVisible(e.Href)))
                .ToList();
            // A group with no visible entry is left out entirely, heading included.
            if (entries.Count > 0)
            {
                _groups.Add((group, entries));
            }
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var currentGroup = CurrentGroupId();
        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "class", "nav flex-column px-2 py-3");
        builder.AddAttribute(2, "id", "side-menu");

        // Favourites are stored routes. A route the catalog no longer knows yields null and is
        // dropped by OfType, and hidden routes are dropped by the predicate.
        var favourites = Preferences.Favourites.Select(AdminNavCatalog.FindByRoute).OfType<AdminNavEntry>().Where(e => _isVisible(e.Route)).ToList();
        if (favourites.Count > 0)
        {
            // Regions give each block its own sequence-number space. This lets the fixed numbers 0
            // to 8 inside RenderHeading and RenderEntry repeat across loop iterations without
            // confusing the diff.
            builder.OpenRegion(3);
            RenderHeading(builder, "oi-star", "Favourites", null, true);
            foreach (var entry in favourites)
            {
                RenderEntry(builder, ToNavEntry(entry));
            }

            builder.CloseRegion();
        }

        foreach (var (group, entries) in _groups)
        {
            // The preferences decide whether the group is open, and are told whether this group
            // holds the current page.
            var open = Preferences.IsGroupOpen(group.Id, group.Id == currentGroup);
            builder.OpenRegion(4);
            RenderHeading(builder, group.Icon, group.LocalizedName, group.Id, open);
            // A closed group renders only its heading button.
            if (open)
            {
                foreach (var entry in entries)
                {
                    RenderEntry(builder, entry);
                }
            }

            builder.CloseRegion();
        }

        builder.CloseElement();
    }

    private void RenderHeading(RenderTreeBuilder builder, string icon, string caption, string? groupId, bool open)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn btn-sm text-start fw-semibold mt-2");
        builder.AddAttribute(3, "aria-expanded", open ? "true" : "false");
        // The favourites heading passes a null group id, so it gets no id and no click handler and
        // cannot be collapsed.
        if (groupId is not null)
        {
            builder.AddAttribute(4, "id", "nav-group-" + groupId);
            // The lambda captures the open value at render time, so a click stores the opposite of
            // what is shown. The Changed event then rerenders the menu.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Preferences.SetGroupOpen(groupId, !open)));
        }

        builder.AddMarkupContent(6, $"<span class=\"oi {icon} me-2\" aria-hidden=\"true\"></span>");
        builder.AddContent(7, caption);
        builder.CloseElement();
    }

    /// <summary>
    /// An empty route is the root page. It is matched with All because Prefix on an empty route
    /// would mark the home link active on every page.
    /// </summary>
    private static NavEntry ToNavEntry(AdminNavEntry entry) =>
        new(entry.LocalizedTitle, entry.Route, entry.Icon, entry.Route.Length == 0 ? NavLinkMatch.All : NavLinkMatch.Prefix);

    private static void RenderEntry(RenderTreeBuilder builder, NavEntry entry)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "nav-item ps-3");
        builder.OpenComponent<NavLink>(2);
        builder.AddComponentParameter(3, nameof(NavLink.Match), entry.Match);
        builder.AddAttribute(4, "class", "nav-link py-1");
        builder.AddAttribute(5, "href", entry.Href);
        // The link text is passed as a RenderFragment. Its sequence numbers 7 and 8 belong to the
        // fragment's own builder.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(7, $"<span class=\"oi {entry.Icon} me-2\" aria-hidden=\"true\"></span>");
            content.AddContent(8, entry.Caption);
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>The group of the current page: its catalog group, else the group of its configuration editor.</summary>
    private string? CurrentGroupId()
    {
        // The query and fragment are stripped before the lookup, so a URI with relative path
        // "accounts?tab=2#x" is looked up as "accounts".
        var path = NavigationManager.ToBaseRelativePath(NavigationManager.Uri).Split('?', '#')[0];
        // The catalog group wins. Otherwise ConfigNavMenu picks among the groups actually shown,
        // which are the ones in _groups.
        return AdminNavCatalog.FindGroupOf(path)?.Id ?? ConfigNavMenu.GroupOf(path, _groups.Select(g => g.Group.Id), _gameConfigurationId);
    }

    /// <summary>
    /// The event can arrive outside the renderer's context, so InvokeAsync marshals the rerender
    /// onto it. The returned task is discarded.
    /// </summary>
    private void OnLocationChanged(object? sender, LocationChangedEventArgs e) => _ = InvokeAsync(StateHasChanged);

    private void OnPreferencesChanged() => _ = InvokeAsync(StateHasChanged);
}
