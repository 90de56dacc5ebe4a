/*
 * Reads the saved Stripe test settings once, when the panel initializes, and fills only the switch
 * and origin fields from them. Save then writes all four field values back through the same store.
 * The key and signature fields start empty and are cleared after every save attempt.
 */
using System;
using System.Globalization;
using System.IO;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Administrator test-key panel inserted into the Stripe settings page.</summary>
[Authorize]
public partial class TestStripeSettingsPanel : ComponentBase
{
    /// <summary>
    /// Resolved with GetService rather than injected, so a missing WebsiteStripeTestSettings
    /// registration gives null instead of failing the component.
    /// </summary>
    [Inject] private IServiceProvider Services { get; set; } = null!;

    /// <summary>
    /// Null when the store is not registered or is of another type; the fields then keep their
    /// empty defaults.
    /// </summary>
    private WebsiteStripeTestSettings? _settings;
    private bool _enabled;
    private string _origin = string.Empty;
    private string _key = string.Empty;
    private string _signature = string.Empty;
    /// <summary>
    /// Result message of the last Save; null until the first save attempt.
    /// </summary>
    private string? _status;

    /// <summary>Checkbox label for the test-key switch.</summary>
    private static string EnabledLabel => Text("Enable Stripe test cards", "Bật thẻ Stripe thử nghiệm", "Stripe-Testkarten aktivieren", "启用 Stripe 测试卡");
    /// <summary>Site-origin field label.</summary>
    private static string OriginLabel => Text("HTTPS website origin", "Origin HTTPS của website", "HTTPS-Origin der Website", "网站 HTTPS 源");
    /// <summary>Test API-key label.</summary>
    private static string KeyLabel => Text("Stripe test API key", "Khóa API Stripe thử nghiệm", "Stripe-Test-API-Schlüssel", "Stripe 测试 API 密钥");
    /// <summary>Webhook-signature label.</summary>
    private static string SignatureLabel => Text("Stripe test webhook signing secret", "Khóa ký webhook Stripe thử nghiệm", "Stripe-Test-Webhook-Signaturgeheimnis", "Stripe 测试 Webhook 签名密钥");
    /// <summary>Save-button label.</summary>
    private static string SaveLabel => Text("Save Stripe test settings", "Lưu cài đặt Stripe thử nghiệm", "Stripe-Testeinstellungen speichern", "保存 Stripe 测试设置");

    protected override void OnInitialized()
    {
        _settings = Services.GetService(typeof(WebsiteStripeTestSettings)) as WebsiteStripeTestSettings;
        // Only Enabled and Origin are copied from the saved form, so the stored key and signature
        // never reach the page's fields.
        StripeSettingsForm? form = _settings?.Read();
        if (form != null)
        {
            _enabled = form.Enabled;
            _origin = form.Origin;
        }
    }

    /// <summary>English/Vietnamese/German/Chinese label.</summary>
    private static string Text(string en, string vi, string de, string zh) =>
        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch { "vi" => vi, "de" => de, "zh" => zh, _ => en };

    private void Save()
    {
        try
        {
            // Passes the current field values as they stand, including an empty key or signature
            // when nothing was typed.
            _settings!.Save(_enabled, _origin, _key, _signature);
            _status = Text("Saved.", "Đã lưu.", "Gespeichert.", "已保存。");
        }
        catch (Exception exception) when (exception is ArgumentException or IOException or UnauthorizedAccessException or System.Security.Cryptography.CryptographicException)
        {
            // Only argument, I/O, access and cryptographic exceptions become this message; any
            // other exception still propagates after the finally block runs.
            _status = Text("Could not save. Check the HTTPS origin and test keys.", "Không lưu được. Kiểm tra origin HTTPS và khóa test.", "Speichern fehlgeschlagen. Prüfen Sie die HTTPS-Origin und die Testschlüssel.", "无法保存。请检查 HTTPS 源和测试密钥。");
        }
        finally
        {
            // Runs on both success and failure, so typed secrets do not stay in the component's
            // state after a save attempt.
            _key = string.Empty;
            _signature = string.Empty;
        }
    }
}
