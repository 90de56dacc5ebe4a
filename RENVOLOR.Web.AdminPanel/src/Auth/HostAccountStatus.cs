namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// What the host computer can do regarding the first account.
/// </summary>
public sealed record HostAccountState(bool DatabaseReady, bool NeedsFirstAccount);

/// <summary>
/// Outcome of creating the first host account.
/// </summary>
public sealed record HostAccountCreation(HostAccountStatus Status, string? WebsiteKey = null);

/// <summary>
/// Result of creating the first host account or resetting a host password.
/// </summary>
public enum HostAccountStatus
{
    /// <summary>The account was created or the password was reset.</summary>
    Done,

    /// <summary>Not allowed now: an account exists already, or no administrator matches.</summary>
    NotAllowed,

    /// <summary>The user storage is not available yet.</summary>
    DatabaseNotReady,

    /// <summary>Too many attempts in the last minute.</summary>
    RateLimited,

    /// <summary>The login name is missing or not allowed.</summary>
    InvalidName,

    /// <summary>The e-mail address is not valid.</summary>
    InvalidEmail,

    /// <summary>The password is too short or too long.</summary>
    WeakPassword,

    /// <summary>The password and its confirmation differ.</summary>
    PasswordsDiffer,

    /// <summary>The account store refused the change; the log tells why.</summary>
    Failed,
}
