namespace RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// What the host computer can do regarding the first account.
/// </summary>
public sealed record HostAccountState(bool DatabaseReady, bool NeedsFirstAccount);

/// <summary>
/// Outcome of creating the first host account.
/// </summary>
public sealed record HostAccountCreation(HostAccountStatus Status, string? WebsiteKey = null);
