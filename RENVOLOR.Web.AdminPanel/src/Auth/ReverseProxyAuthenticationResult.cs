/*
 * Carries an HTTP status code plus an optional user name and role.
 */
namespace RENVOLOR.Web.AdminPanel.Auth;

public record ReverseProxyAuthenticationResult(int StatusCode, string? UserName = null, string? Role = null);
