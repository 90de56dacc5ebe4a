using System;

namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Strongly typed options for the authentication of the admin panel
/// (configuration section "AdminPanel:Auth").
/// </summary>
public class AdminPanelAuthOptions
{
    /// <summary>
    /// Configuration section name.
    /// </summary>
    public static string SectionName => "AdminPanel:Auth";

    /// <summary>
    /// Lifetime of the admin sessions (eight hours by default).
    /// </summary>
    public TimeSpan SessionTimeout { get; set; } = TimeSpan.FromHours(8);

    /// <summary>
    /// Number of failed login attempts until an account gets locked.
    /// </summary>
    public int MaxFailedAccessAttempts { get; set; } = 5;

    /// <summary>
    /// Lockout duration after too many failed login attempts.
    /// </summary>
    public TimeSpan LockoutDuration { get; set; } = TimeSpan.FromMinutes(5);

    /// <summary>
    /// True, if new admin accounts and session logins require a TOTP two-factor code.
    /// Disabled by default.
    /// </summary>
    public bool RequireTwoFactor { get; set; }

    /// <summary>
    /// Optional user, which is created once at startup, if there is no admin user yet.
    /// </summary>
    public BootstrapAdminUserOptions? BootstrapUser { get; set; }
}
