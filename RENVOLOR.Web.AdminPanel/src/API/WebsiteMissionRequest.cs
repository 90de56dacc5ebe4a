namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Posted by the website's mission panel: the account and character taking part, the desired action and, where the action needs one,
/// its argument.
/// </summary>
public sealed record WebsiteMissionRequest(string LoginName, string Password, string CharacterName,
	string? Action = null, string? Argument = null);
