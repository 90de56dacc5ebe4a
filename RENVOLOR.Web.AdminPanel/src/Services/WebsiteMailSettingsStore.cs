using System.Net;
using System.Net.Mail;
using System.Text.Json;
using RENVOLOR.GameLogic;
using Microsoft.AspNetCore.DataProtection;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The mail server the website's confirmation mails go out through, kept in section
/// <c>websiteMail</c> of the shared state file; the password is stored only in protected form.
/// </summary>
public sealed class WebsiteMailSettingsStore
{
    private const string SectionKey = "websiteMail";
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly RenvolorStateStore _state;
    private readonly IDataProtector _protector;

    /// <summary>Initializes a new instance of the <see cref="WebsiteMailSettingsStore"/> class.</summary>
    /// <param name="state">The state file; a throw-away file in the temp directory when it cannot be opened.</param>
    /// <param name="protection">Protects the stored password.</param>
    public WebsiteMailSettingsStore(RenvolorStateStore? state, IDataProtectionProvider protection)
    {
        _state = state ?? new RenvolorStateStore(Path.Combine(Path.GetTempPath(), $"renvolor-mail-{Guid.NewGuid():N}.json"));
        _protector = protection.CreateProtector("RENVOLOR.Website.Mail.v1");
    }

    /// <summary>Gets the state file the settings are kept in.</summary>
    public string StatePath => _state.FilePath;

    /// <summary>Whether the text is one plain mail address (no display name, at most 254 characters).</summary>
    public static bool IsAddress(string? address)
    {
        if (string.IsNullOrWhiteSpace(address) || address.Length > 254 || address.Trim() != address)
        {
            return false;
        }

        return MailAddress.TryCreate(address, out var parsed) && parsed.Address == address && parsed.Host.Contains('.');
    }

    /// <summary>Reads the stored settings; the defaults (off) when nothing is stored.</summary>
    public WebsiteMailSettings Read()
    {
        lock (_state.SyncRoot)
        {
            return _state.ReadSection<WebsiteMailSettings>(SectionKey, JsonOptions) ?? new WebsiteMailSettings();
        }
    }

    /// <summary>
    /// Saves the settings. A blank <paramref name="password"/> keeps the stored one.
    /// </summary>
    /// <exception cref="ArgumentException">The settings are not usable: switched on without a host or a sender address, or a port outside 1 to 65535.</exception>
    public void Save(WebsiteMailSettings settings, string? password)
    {
        ArgumentNullException.ThrowIfNull(settings);
        string host = settings.Host.Trim();
        string from = settings.From.Trim();
        if (settings.Port is < 1 or > 65535
            || host.Length > 253
            || (from.Length > 0 && !IsAddress(from))
            || (settings.Enabled && (host.Length == 0 || from.Length == 0)))
        {
            throw new ArgumentException("Invalid mail settings.", nameof(settings));
        }

        lock (_state.SyncRoot)
        {
            var stored = _state.ReadSection<WebsiteMailSettings>(SectionKey, JsonOptions) ?? new WebsiteMailSettings();
            bool newPassword = !string.IsNullOrEmpty(password);
            string protectedPassword = newPassword ? _protector.Protect(password!) : stored.ProtectedPassword;
            _state.WriteSection(
                SectionKey,
                settings with
                {
                    Host = host,
                    From = from,
                    UserName = settings.UserName.Trim(),
                    ProtectedPassword = protectedPassword,
                    HasPassword = protectedPassword.Length > 0,
                },
                JsonOptions);
        }
    }

    /// <summary>Creates a client for the stored mail server and gives the sender address.</summary>
    /// <exception cref="SmtpException">Mail is switched off.</exception>
    public (SmtpClient Client, string From) CreateClient()
    {
        var settings = Read();
        if (!settings.Enabled || settings.Host.Length == 0 || !IsAddress(settings.From))
        {
            throw new SmtpException("The website mail is switched off.");
        }

        var client = new SmtpClient(settings.Host, settings.Port)
        {
            EnableSsl = true,
            DeliveryMethod = SmtpDeliveryMethod.Network,
        };
        if (settings.UserName.Length > 0)
        {
            client.Credentials = new NetworkCredential(
                settings.UserName,
                settings.HasPassword ? _protector.Unprotect(settings.ProtectedPassword) : string.Empty);
        }

        return (client, settings.From);
    }
}
