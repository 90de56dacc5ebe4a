namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// The administrator which is created at startup when the panel has no user yet
/// (configuration section "AdminPanel:Auth:BootstrapUser").
/// </summary>
public class BootstrapAdminUserOptions
{
    /// <summary>The login name.</summary>
    public string LoginName { get; set; } = string.Empty;

    /// <summary>The password; only its hash is stored.</summary>
    public string Password { get; set; } = string.Empty;

    /// <summary>The optional e-mail address.</summary>
    public string? Email { get; set; }
}
