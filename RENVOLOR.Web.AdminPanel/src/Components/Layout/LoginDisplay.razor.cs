using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace RENVOLOR.Web.AdminPanel.Components.Layout;

using Properties;

/// <summary>
/// The compact topbar profile menu. Its trigger shows the signed-in admin's name and drops down a
/// panel with every back-office page the admin is allowed to open, grouped under the catalog's
/// section headings, then sign out. Without a signed-in admin it offers to create the first user.
/// Sign-out runs the shared <c>admin-auth.js</c> module and updates the display locally.
/// </summary>
/// <remarks>
/// <para>Each menu section is rendered from <see cref="AdminNavCatalog"/>; an entry is shown only
/// when the current admin's policies allow its route and the route exists in this deployment
/// (e.g. the Analyzer page needs a registered packet capture service).</para>
/// </remarks>
[Authorize]
public class LoginDisplay : ComponentBase, IAsyncDisposable
{
    /// <summary>The catalog id of the group the profile menu shows.</summary>
    internal const string ProfileGroupId = "profile";

    /// <summary>The admin auth module (signs out); imported lazily on first render.</summary>
    private IJSObjectReference? _authModule;

    /// <summary>Whether the dropdown panel is open.</summary>
    private bool _open;

    /// <summary>The cascaded authentication state; <c>null</c> when no provider is registered.</summary>
    [CascadingParameter]
    private Task<AuthenticationState>? AuthenticationStateTask { get; set; }

    [Inject]
    private IServiceProvider ServiceProvider { get; set; } = null!;

    [Inject]
    private AdminAuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    /// <summary>The menu sections, in display order; resolved once the role policies are known.</summary>
    private IReadOnlyList<ProfileSection> _sections = [];

    /// <summary>The menu sections the dropdown renders.</summary>
    private IReadOnlyList<ProfileSection> Sections => _sections;

    /// <summary>Unhooks navigation and releases the admin auth module.</summary>
    public async ValueTask DisposeAsync()
    {
        NavigationManager.LocationChanged -= OnLocationChanged;

        if (_authModule is not null)
        {
            // The field is cleared before awaiting, so a second DisposeAsync call finds nothing
            // left to release.
            IJSObjectReference module = _authModule;
            _authModule = null;

            try
            {
                // This throws JSDisconnectedException when the circuit has already closed.
                await module.DisposeAsync().ConfigureAwait(false);
            }
            catch (JSDisconnectedException)
            {
                // The circuit is already gone; there is nothing to release against.
            }
        }

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Builds the profile menu's sections from the shared catalog: one section per group heading,
    /// holding the entries it announces that pass the visibility test, and sections left empty
    /// never render. Kept <c>internal</c> so the menu's composition is unit-testable.
    /// </summary>
    /// <param name="isVisible">Whether an entry may be shown (policy and host gates).</param>
    internal static IReadOnlyList<ProfileSection> BuildSections(
        Func<AdminNavEntry, bool> isVisible)
    {
        // First throws if the catalog has no group with this id, so the catalog must always define
        // the profile group.
        AdminNavGroup profile = AdminNavCatalog.Groups.First(g => g.Id == ProfileGroupId);
        List<ProfileSection> sections = [];
        List<AdminNavEntry>? current = null;

        foreach (AdminNavEntry entry in profile.Entries)
        {
            // An entry that announces a heading opens a new section; everything after it (up to
            // the next announced heading) reports under that heading. Entries before the first
            // announced heading report under the group's own name.
            if (entry.LocalizedSection is not null || current is null)
            {
                // The new list is added to the section before it is filled; later visible entries
                // land in the same list, so a heading may end up with no entries. For example,
                // with entries A (heading "Money"), B, C (heading "Team") and D, where D is
                // hidden, the result is Money holding A and B, and Team holding C.
                current = [];
                sections.Add(new ProfileSection(
                    entry.LocalizedSection ?? profile.LocalizedName, current));
            }

            if (isVisible(entry))
            {
                current.Add(entry);
            }
        }

        // Headings whose entries were all hidden are dropped here. If nothing passes, the list is
        // empty and the menu shows only sign out.
        return [.. sections.Where(s => s.Entries.Count > 0)];
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // This handler is removed in DisposeAsync; otherwise navigation would keep calling into a
        // disposed component.
        NavigationManager.LocationChanged += OnLocationChanged;

        Task<AuthenticationState>? authState = AuthenticationStateTask;

        // Without a cascaded state or a registered IAuthorizationService, the policy check runs
        // against an empty set instead of failing.
        IReadOnlySet<string> allowed = new HashSet<string>();
        if (authState is not null
            && ServiceProvider.GetService(typeof(IAuthorizationService)) is IAuthorizationService authorization)
        {
            AuthenticationState state = await authState;
            allowed = await AdminNavAccess.AllowedPoliciesAsync(authorization, state.User);
        }

        // GetService returns null when no capture service is registered, so the routes that depend
        // on it are filtered out.
        bool analyzer =
            ServiceProvider.GetService(typeof(RENVOLOR.Network.Analyzer.IPacketCaptureService)) is not null;

        // An entry is shown only when both the policy gate and the host gate pass.
        _sections = BuildSections(
            e => AdminNavAccess.CanOpen(e.Route, allowed) && AdminNavAccess.ExistsHere(e.Route, analyzer));
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // JS interop is unavailable during prerendering, so the import waits for the first
        // interactive render.
        if (firstRender)
        {
            // Imported lazily once the component is interactive.
            _authModule = await JsRuntime.InvokeAsync<IJSObjectReference>("import", AdminAuthenticationDefaults.AuthScriptPath);
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddAttribute(
            1,
            nameof(AuthorizeView.Authorized),
            (RenderFragment<AuthenticationState>)(context => content =>
            {
                if (context.User.Identity?.IsAuthenticated == true)
                {
                    RenderProfile(content, context.User.Identity?.Name);
                }
                else
                {
                    RenderCreateFirstUser(content);
                }
            }));
        builder.AddAttribute(
            2,
            nameof(AuthorizeView.NotAuthorized),
            (RenderFragment<AuthenticationState>)(context => content => RenderCreateFirstUser(content)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Chooses the Vietnamese text when the UI culture's two-letter code is "vi", so "vi-VN" gets
    /// vi. Any other culture gets en.
    /// </summary>
    private static string L(string en, string vi) =>
        System.Globalization.CultureInfo.CurrentUICulture
            .TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    /// <summary>Renders the profile trigger and, while open, its dropdown panel.</summary>
    private void RenderProfile(RenderTreeBuilder builder, string? userName)
    {
        // The sequence numbers continue across RenderProfile, RenderMenu and
        // RenderCreateFirstUser, so each call site keeps its own fixed number. Reusing or
        // reordering numbers lets the renderer's diff match the wrong frames.
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "hn-profile" + (_open ? " is-open" : string.Empty));
        builder.AddAttribute(4, "id", "profile-menu");

        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "type", "button");
        builder.AddAttribute(7, "class", "btn btn-sm btn-outline-secondary hn-profile__button");
        builder.AddAttribute(8, "id", "profile-menu-button");
        builder.AddAttribute(9, "aria-haspopup", "true");
        builder.AddAttribute(10, "aria-expanded", _open ? "true" : "false");
        builder.AddAttribute(11, "aria-controls", "profile-menu-items");
        builder.AddAttribute(12, "title", L("Admin profile, money, team and sign out", "Hồ sơ quản trị, tiền, đội ngũ và đăng xuất"));
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
        builder.AddMarkupContent(14, "<span class=\"oi oi-person\" aria-hidden=\"true\"></span>\n");
        builder.OpenElement(15, "span");
        builder.AddAttribute(16, "class", "hn-profile__name");
        builder.AddContent(17, userName);
        builder.CloseElement();
        builder.AddMarkupContent(18, "\n");
        builder.OpenElement(19, "span");
        builder.AddAttribute(20, "class", "oi " + (_open ? "oi-chevron-top" : "oi-chevron-bottom") + " hn-profile__chevron");
        builder.AddAttribute(21, "aria-hidden", "true");
        builder.CloseElement();
        builder.CloseElement();

        if (_open)
        {
            RenderMenu(builder);
        }

        builder.CloseElement();
    }

    /// <summary>Renders the dropdown panel: every section with its entries, then sign out.</summary>
    private void RenderMenu(RenderTreeBuilder builder)
    {
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "hn-profile__menu");
        builder.AddAttribute(24, "id", "profile-menu-items");

        foreach (ProfileSection section in Sections)
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "hn-profile__section");
            builder.AddAttribute(27, "role", "presentation");
            builder.AddContent(28, section.Name);
            builder.CloseElement();

            foreach (AdminNavEntry entry in section.Entries)
            {
                builder.OpenElement(29, "a");
                builder.AddAttribute(30, "class", "hn-profile__item");
                builder.AddAttribute(31, "href", entry.Route);
                builder.AddAttribute(32, "title", entry.LocalizedDescription);
                // Closing on click hides the panel at once; OnLocationChanged also closes it for
                // navigations that start elsewhere.
                builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.OpenElement(34, "span");
                builder.AddAttribute(35, "class", "oi " + entry.Icon);
                builder.AddAttribute(36, "aria-hidden", "true");
                builder.CloseElement();
                builder.AddContent(37, " ");
                builder.AddContent(38, entry.LocalizedTitle);
                builder.CloseElement();
            }
        }

        builder.AddMarkupContent(39, "<div class=\"hn-profile__divider\" role=\"presentation\"></div>\n");
        builder.OpenElement(40, "button");
        builder.AddAttribute(41, "type", "button");
        builder.AddAttribute(42, "class", "hn-profile__item");
        builder.AddAttribute(43, "id", "profile-sign-out");
        builder.AddAttribute(44, "title", Resources.PageHelpHintSignOut);
        builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LogoutAsync));
        builder.AddMarkupContent(46, "<span class=\"oi oi-account-logout\" aria-hidden=\"true\"></span> ");
        builder.AddContent(47, Resources.Logout);
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>Renders the warning button that leads to creating the first admin user.</summary>
    private void RenderCreateFirstUser(RenderTreeBuilder builder)
    {
        builder.OpenElement(48, "button");
        builder.AddAttribute(49, "type", "button");
        builder.AddAttribute(50, "class", "btn btn-sm btn-warning");
        builder.AddAttribute(51, "title", Resources.NoAdminUserWarning);
        builder.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenUserCreation));
        builder.AddMarkupContent(53, "<span class=\"oi oi-warning\" aria-hidden=\"true\"></span> ");
        builder.AddContent(54, Resources.CreateFirstUser);
        builder.CloseElement();
    }

    private void ToggleMenu() => _open = !_open;

    private void Close() => _open = false;

    /// <summary>Closes the menu whenever the page navigates, however that navigation was triggered.</summary>
    private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        if (_open)
        {
            _open = false;
            // LocationChanged can be raised outside the renderer's synchronization context, so the
            // re-render is marshalled through InvokeAsync. The task is discarded because nothing
            // awaits it. A re-render is only requested when the menu was open.
            _ = InvokeAsync(StateHasChanged);
        }
    }

    private void OpenUserCreation() =>
        NavigationManager.NavigateTo("team", forceLoad: false);

    private async Task LogoutAsync()
    {
        // The module only exists after the first interactive render. A click before the import
        // finishes skips the script sign-out, but the local state is still marked signed out.
        if (_authModule is not null)
        {
            await _authModule.InvokeVoidAsync("signOut");
        }

        // Updates the displayed authentication state in place, without reloading the page.
        AuthenticationStateProvider.NotifySignedOut();
        // The leading slash is trimmed so NavigateTo resolves the login path against the app's
        // base URI. The app can then be hosted under a path base and stay within it. With
        // forceLoad false, the circuit is kept.
        NavigationManager.NavigateTo(AdminAuthenticationDefaults.LoginPath.TrimStart('/'), forceLoad: false);
    }
}

/// <summary>A titled span of the menu: a group heading and the entries that report under it.</summary>
internal sealed record ProfileSection(
    string Name,
    IReadOnlyList<AdminNavEntry> Entries);

/// <summary>A menu entry: a caption, its page, its glyph and how it matches the current address.</summary>
public sealed record NavEntry(
    string Caption,
    string Href,
    string Icon,
    NavLinkMatch Match = NavLinkMatch.Prefix);
