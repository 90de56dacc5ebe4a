namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// Whether a sign-in still matches the stored account.
/// </summary>
public enum AdminPrincipalStatus
{
    /// <summary>Nobody is signed in, or the sign-in is not of an operator account (e.g. an API key).</summary>
    Anonymous,

    /// <summary>The account exists, is enabled and its credentials did not change since the sign-in.</summary>
    Valid,

    /// <summary>The account is gone, disabled, or its security stamp changed: the sign-in has ended.</summary>
    Invalid,
}
