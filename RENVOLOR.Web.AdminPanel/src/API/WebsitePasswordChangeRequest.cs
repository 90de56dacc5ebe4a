namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Posted by the shared website's password-change handler.
/// </summary>
public sealed record WebsitePasswordChangeRequest(string LoginName, string Password, string NewPassword);
