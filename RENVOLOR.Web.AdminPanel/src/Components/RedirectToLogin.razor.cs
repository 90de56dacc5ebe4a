using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// Redirects the browser to the login form when an unauthenticated visitor hits an admin page, and returns them to that
/// page afterwards. Rendered by <see cref="Routes"/> from the router's not-authorized branch.
/// </summary>
[Authorize]
public class RedirectToLogin : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;

    protected override void OnInitialized()
    {
        string relativeUri = NavigationManager.ToBaseRelativePath(NavigationManager.Uri);
        // An empty path, or one already starting with "login", goes to the bare login page. This
        // way the login form never gets a return URL pointing back to itself.
        string returnUrl = string.IsNullOrEmpty(relativeUri) || relativeUri.StartsWith("login", StringComparison.OrdinalIgnoreCase)
            ? "login"
            : "login?returnUrl=" + Uri.EscapeDataString(relativeUri);
        // Replacing the history entry keeps the Back button from returning to the protected page,
        // which would redirect again.
        NavigationManager.NavigateTo(returnUrl, forceLoad: false, replace: true);
    }
}
