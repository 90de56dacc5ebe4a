using System.Text.Json;
using RENVOLOR.GameLogic;
using Microsoft.AspNetCore.DataProtection;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>What the Stripe test settings form shows: the switch and the site origin, never the keys.</summary>
/// <param name="Enabled">Whether Stripe test cards are taken.</param>
/// <param name="Origin">The HTTPS origin of the website the player returns to.</param>
public sealed record StripeSettingsForm(bool Enabled, string Origin);

/// <summary>
/// The Stripe test keys of the test mode, kept in section <c>websiteStripeTest</c> of the shared state
/// file; the keys are stored only in protected form. Only test keys are taken: no real card is charged.
/// </summary>
internal sealed class WebsiteStripeTestSettings
{
    private const string SectionKey = "websiteStripeTest";
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly RenvolorStateStore _state;
    private readonly IDataProtector _protector;

    /// <summary>Initializes a new instance of the <see cref="WebsiteStripeTestSettings"/> class.</summary>
    public WebsiteStripeTestSettings(RenvolorStateStore state, IDataProtectionProvider protection)
    {
        _state = state;
        _protector = protection.CreateProtector("RENVOLOR.Website.StripeTest.v1");
    }

    /// <summary>Gets a value indicating whether the test cards are switched on with an origin and both keys.</summary>
    public bool IsComplete => Stored() is { Enabled: true } s && s.Origin.Length > 0 && s.ProtectedKey.Length > 0 && s.ProtectedSigningSecret.Length > 0;

    /// <summary>Gets the site origin, e.g. <c>https://example.com</c>.</summary>
    public string Origin => Stored()?.Origin ?? string.Empty;

    /// <summary>Reads the form; null when nothing is stored.</summary>
    public StripeSettingsForm? Read() => Stored() is { } s ? new StripeSettingsForm(s.Enabled, s.Origin) : null;

    /// <summary>Saves the settings; a blank key or secret keeps the stored one.</summary>
    /// <exception cref="ArgumentException">The origin is no HTTPS origin, a key is no test key, or the switch is on without an origin and both keys.</exception>
    public void Save(bool enabled, string origin, string key, string signingSecret)
    {
        origin = (origin ?? string.Empty).Trim().TrimEnd('/');
        key = (key ?? string.Empty).Trim();
        signingSecret = (signingSecret ?? string.Empty).Trim();
        if (origin.Length > 0 && (!Uri.TryCreate(origin, UriKind.Absolute, out var uri) || uri.Scheme != Uri.UriSchemeHttps
            || uri.PathAndQuery != "/" || uri.Fragment.Length > 0 || uri.UserInfo.Length > 0))
        {
            throw new ArgumentException("The origin must be an HTTPS origin without a path.", nameof(origin));
        }

        if ((key.Length > 0 && !(key.StartsWith("sk_test_", StringComparison.Ordinal) || key.StartsWith("rk_test_", StringComparison.Ordinal)))
            || (signingSecret.Length > 0 && !signingSecret.StartsWith("whsec_", StringComparison.Ordinal)))
        {
            throw new ArgumentException("Only Stripe test keys and a webhook signing secret are taken.", nameof(key));
        }

        lock (_state.SyncRoot)
        {
            var stored = Stored() ?? new StoredSettings(false, string.Empty, string.Empty, string.Empty);
            var next = new StoredSettings(
                enabled,
                origin,
                key.Length > 0 ? _protector.Protect(key) : stored.ProtectedKey,
                signingSecret.Length > 0 ? _protector.Protect(signingSecret) : stored.ProtectedSigningSecret);
            if (enabled && (next.Origin.Length == 0 || next.ProtectedKey.Length == 0 || next.ProtectedSigningSecret.Length == 0))
            {
                throw new ArgumentException("Switching the test cards on needs the origin and both keys.", nameof(enabled));
            }

            _state.WriteSection(SectionKey, next, JsonOptions);
        }
    }

    /// <summary>Gets the test API key; empty when none is stored.</summary>
    public string ApiKey() => Stored() is { ProtectedKey.Length: > 0 } s ? _protector.Unprotect(s.ProtectedKey) : string.Empty;

    /// <summary>Gets the webhook signing secret; empty when none is stored.</summary>
    public string SigningSecret() => Stored() is { ProtectedSigningSecret.Length: > 0 } s ? _protector.Unprotect(s.ProtectedSigningSecret) : string.Empty;

    private StoredSettings? Stored()
    {
        lock (_state.SyncRoot)
        {
            return _state.ReadSection<StoredSettings>(SectionKey, JsonOptions);
        }
    }

    private sealed record StoredSettings(bool Enabled, string Origin, string ProtectedKey, string ProtectedSigningSecret);
}
