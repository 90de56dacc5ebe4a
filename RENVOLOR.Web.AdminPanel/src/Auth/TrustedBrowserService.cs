/*
 * Marks a browser as trusted for an admin user through a cookie. The cookie holds the user's Id
 * and SecurityStamp, protected by a time-limited data protector. Issue builds the value, SetCookie
 * stores it, and Trusts compares a returned value with the current user. A changed security stamp
 * or an expired value therefore ends the trust.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.DataProtection;
using RENVOLOR.Persistence.AdminAuth;

namespace RENVOLOR.Web.AdminPanel.Auth;

public class TrustedBrowserService
{
    public const string CookieName = "renvolor_admin_trusted";
    public const int TrustDays = 30;

    private readonly ITimeLimitedDataProtector _protector;

    public TrustedBrowserService(IDataProtectionProvider dataProtectionProvider) =>
        _protector = dataProtectionProvider.CreateProtector("RENVOLOR.AdminPanel.TrustedBrowser")
            .ToTimeLimitedDataProtector();

    public static void SetCookie(HttpContext context, string value)
    {
        ArgumentNullException.ThrowIfNull(context);
        context.Response.Cookies.Append(CookieName, value,
            new CookieOptions
            {
                HttpOnly = true,
                Secure = context.Request.IsHttps,
                SameSite = SameSiteMode.Lax,
                IsEssential = true,
                Path = context.Request.PathBase.HasValue
                    ? context.Request.PathBase.Value!
                    : "/",
                Expires = DateTimeOffset.UtcNow.AddDays(TrustDays),
            });
    }

    public string Issue(AdminUser user)
    {
        ArgumentNullException.ThrowIfNull(user);
        string payload = $"{user.Id}|{user.SecurityStamp}";
        // The protector's 30-day lifetime matches the cookie expiry set in SetCookie.
        return _protector.Protect(payload, TimeSpan.FromDays(TrustDays));
    }

    public bool Trusts(string? value, AdminUser user)
    {
        ArgumentNullException.ThrowIfNull(user);
        if (string.IsNullOrEmpty(value)) return false;
        try
        {
            return _protector.Unprotect(value) == $"{user.Id}|{user.SecurityStamp}";
        }
        catch (System.Security.Cryptography.CryptographicException) { return false; }
    }
}
