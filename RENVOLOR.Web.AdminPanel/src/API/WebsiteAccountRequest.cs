namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Posted by the shared website's account overview: the player's credentials and the page of the
/// list to show, starting at 0; the portal's sign-in adds the address of the player who signs in.
/// </summary>
public sealed record WebsiteAccountRequest(string LoginName, string Password, int Page = 0, string? Address = null);
