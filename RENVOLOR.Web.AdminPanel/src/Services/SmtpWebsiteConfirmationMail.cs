/*
 * Sends a plain-text confirmation code by SMTP, in Vietnamese or English. The subject and body
 * come from resource strings, with the code formatted into the body. The SMTP client and the
 * sender address come from the settings store, and the client is disposed after each send attempt,
 * including a failed one.
 */
using System.Globalization;
using System.Net.Mail;
using System.Text;
using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Services;

public sealed class SmtpWebsiteConfirmationMail : IWebsiteConfirmationMail
{
    private readonly WebsiteMailSettingsStore _settings;

    public SmtpWebsiteConfirmationMail(WebsiteMailSettingsStore settings)
    {
        _settings = settings;
    }

    public async Task SendAsync(
        string address,
        string code,
        string language,
        CancellationToken cancellationToken)
    {
        // Any language value other than "vi", null included, falls back to English.
        var culture = CultureInfo.GetCultureInfo(language == "vi" ? "vi" : "en");
        var (client, from) = _settings.CreateClient();
        try
        {
            using var message = new MailMessage(from, address)
            {
                Subject = Resources.ResourceManager.GetString("WebsiteMailConfirmationSubject", culture)!,
                Body = string.Format(
                    culture,
                    Resources.ResourceManager.GetString("WebsiteMailConfirmationBody", culture)!,
                    code),
                SubjectEncoding = Encoding.UTF8,
                BodyEncoding = Encoding.UTF8,
                IsBodyHtml = false
            };
            // The cancellation token is passed through, so a cancelled send ends in the finally
            // block.
            await client.SendMailAsync(message, cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            client?.Dispose();
        }
    }
}
