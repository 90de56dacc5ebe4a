namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// The names and paths of the cookie sign-in of the admin panel.
/// </summary>
public static class AdminAuthenticationDefaults
{
    /// <summary>The cookie scheme the panel signs its operators in with.</summary>
    public const string AuthenticationScheme = "Cookies";

    /// <summary>The scheme which picks the API key or the cookie, depending on the request.</summary>
    public const string SelectorScheme = "RENVOLOR.Admin";

    /// <summary>The page which asks for the login name and password.</summary>
    public const string LoginPath = "/login";

    /// <summary>The endpoint which takes the credentials and sets the cookie.</summary>
    public const string SignInPath = "/api/auth/login";

    /// <summary>The endpoint which removes the cookie.</summary>
    public const string SignOutPath = "/api/auth/logout";

    /// <summary>The page shown when a signed-in operator lacks the required policy.</summary>
    public const string AccessDeniedPath = "/access-denied";

    /// <summary>The script module which signs in and out through the endpoints above.</summary>
    public const string AuthScriptPath = "./_content/RENVOLOR.Web.AdminPanel/js/admin-auth.js";

    /// <summary>The claim which tells how the operator proved the sign-in ("amr").</summary>
    public const string AuthenticationMethodClaimType = "amr";

    /// <summary>The <see cref="AuthenticationMethodClaimType"/> value of a password sign-in.</summary>
    public const string PasswordAuthenticationMethod = "pwd";

    /// <summary>The <see cref="AuthenticationMethodClaimType"/> value of a sign-in with a second factor.</summary>
    public const string MultiFactorAuthenticationMethod = "mfa";

    /// <summary>The claim which carries the security stamp the sign-in was made with.</summary>
    public const string SecurityStampClaimType = "AspNet.Identity.SecurityStamp";
}
