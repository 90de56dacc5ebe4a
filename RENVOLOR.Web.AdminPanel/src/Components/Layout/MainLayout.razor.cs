/*
 * Code-behind for the authorized admin layout. It turns the current URI into a normalized route
 * key, which it uses to find the matching navigation entry and to toggle that route as a favourite
 * in the navigation preferences. It reads the theme from a request cookie, and on every parameter
 * set it recomputes whether the signed-in user still has two-factor setup pending.
 */
using System.Globalization;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace RENVOLOR.Web.AdminPanel.Components.Layout;

[Authorize]
public partial class MainLayout : LayoutComponentBase
{
    private bool _isTwoFactorSetupPending;
    private AdminNavigationPreferences? _prefs;

    [CascadingParameter]
    public HttpContext? HttpContext { get; set; }

    [CascadingParameter]
    private Task<AuthenticationState>? AuthenticationStateTask { get; set; }

    /// <summary>
    /// Resolved from the service provider on first use and cached in _prefs; when no instance is
    /// registered, a new default one is used.
    /// </summary>
    private AdminNavigationPreferences Preferences => _prefs ??= ServiceProvider.GetService<AdminNavigationPreferences>() ?? new();

    private string CurrentRouteKey => AdminNavigationPreferences.NormalizeRoute(NavigationManager.ToBaseRelativePath(NavigationManager.Uri));
    private AdminNavEntry? CurrentNavEntry => AdminNavCatalog.FindByRoute(CurrentRouteKey);
    /// <summary>
    /// Dark only when the cookie equals dark, ignoring case; a missing HttpContext or cookie gives
    /// false.
    /// </summary>
    private bool IsDarkTheme => string.Equals(HttpContext?.Request.Cookies[ThemeController.CookieName], "dark", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Return <c>en</c> or <c>vi</c> depending on the display culture.
    /// Used for the AdminPanel page-chrome strings that don't have a Resources entry.
    /// </summary>
    private static string L(string en, string vi)
        => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en;

    private void ToggleFavouriteCurrent() => Preferences.ToggleFavourite(CurrentRouteKey);

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        _isTwoFactorSetupPending = await IsTwoFactorSetupPendingAsync();
    }

    private async Task<bool> IsTwoFactorSetupPendingAsync()
    {
        // Not pending when the option is off, when no authentication state is cascaded, or when
        // the base-relative path starts with account/security, compared case-insensitively.
        if (!AuthOptions.Value.RequireTwoFactor || AuthenticationStateTask is null) return false;
        if (NavigationManager.ToBaseRelativePath(NavigationManager.Uri).StartsWith("account/security", StringComparison.OrdinalIgnoreCase)) return false;

        var state = await AuthenticationStateTask;
        // Pending means authenticated but lacking the claim that marks a multi-factor sign-in.
        return state.User.Identity?.IsAuthenticated == true
            && !state.User.HasClaim(AdminAuthenticationDefaults.AuthenticationMethodClaimType, AdminAuthenticationDefaults.MultiFactorAuthenticationMethod);
    }
}
