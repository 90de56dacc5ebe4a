namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Outcome of an admin sign-in attempt.
/// </summary>
public enum AdminLoginStatus
{
    /// <summary>The credentials are valid; the claims of the sign-in are provided.</summary>
    Succeeded,

    /// <summary>The login name is unknown or the password is wrong.</summary>
    InvalidCredentials,

    /// <summary>The account is locked after too many failed attempts.</summary>
    LockedOut,

    /// <summary>The account is disabled.</summary>
    Disabled,

    /// <summary>The password is right, and the account asks for its two-factor code.</summary>
    RequiresTwoFactor,

    /// <summary>The two-factor code is wrong or was used already.</summary>
    InvalidTwoFactorCode,
}
