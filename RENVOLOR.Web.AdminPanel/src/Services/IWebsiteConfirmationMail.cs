namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Sends the code which confirms a player's e-mail address on the website.
/// </summary>
public interface IWebsiteConfirmationMail
{
    /// <summary>Sends the code to the address, in the language ("en" or "vi").</summary>
    Task SendAsync(string address, string code, string language, CancellationToken cancellationToken);
}
