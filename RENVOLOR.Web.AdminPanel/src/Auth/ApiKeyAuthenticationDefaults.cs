namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// The names of the API key authentication, which external tools (the player website, MCP
/// clients) use instead of a cookie.
/// </summary>
public static class ApiKeyAuthenticationDefaults
{
    /// <summary>The authentication scheme.</summary>
    public const string AuthenticationScheme = "RENVOLOR.ApiKey";

    /// <summary>The request header which carries the raw key.</summary>
    public const string HeaderName = "X-Api-Key";

    /// <summary>The endpoint which answers success for an enabled key; the launcher proves the website key with it.</summary>
    public const string StatusPath = "/api/status";

    /// <summary>The claim holding the id of the <see cref="Persistence.AdminAuth.ApiKey"/>.</summary>
    public const string ClientIdClaimType = "renvolor:api-client-id";

    /// <summary>The claim holding the name of the <see cref="Persistence.AdminAuth.ApiKey"/>.</summary>
    public const string ClientNameClaimType = "renvolor:api-client-name";
}
