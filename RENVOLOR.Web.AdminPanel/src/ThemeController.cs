using RENVOLOR.Web.Shared.Components;

namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// The colour theme of the panel ("light" or "dark"), as the theme selector keeps it in its cookie.
/// </summary>
public static class ThemeController
{
    /// <summary>The name of the cookie which keeps the chosen theme.</summary>
    public const string CookieName = ThemeSelector.CookieName;

    /// <summary>Gets the theme a cookie value stands for: "dark" for dark, else "light".</summary>
    /// <param name="theme">The value of the cookie; <c>null</c> when there is none.</param>
    /// <returns>"dark" or "light".</returns>
    public static string NormalizeTheme(string? theme)
        => string.Equals(theme?.Trim(), "dark", StringComparison.OrdinalIgnoreCase) ? "dark" : "light";
}
