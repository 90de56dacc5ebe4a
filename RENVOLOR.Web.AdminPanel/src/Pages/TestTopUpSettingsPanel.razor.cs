/*
 * Lets an admin edit test top-up settings and simulate a bank confirming a test order. On
 * initialization the page looks up the store and copies its settings into editable fields, with
 * the packages shown as indented JSON text. Save parses that text, builds new settings, hands them
 * to the store and sets a localized status message. ConfirmAsync looks up the confirmation service
 * on each call and marks the page busy while it runs.
 */
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>Demo coins and simulated bank transfers; live payments stay unavailable.</summary>
[Authorize]
public partial class TestTopUpSettingsPanel
{
    /// <summary>
    /// Enums are read and written only as names, so an integer enum value in the package JSON fails
    /// to parse and shows the save-failed message.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter(namingPolicy: null, allowIntegerValues: false) },
    };

    [Inject]
    private IServiceProvider Services { get; set; } = default!;

    private WebsiteTestTopUpStore? _store;
    private bool _enabled;
    private int _limit;
    private string _packages = "[]";
    private string? _status;
    private bool _confirming;

    private static string BankLabel => Text("Enable simulated bank transfers", "Bật chuyển khoản mô phỏng", "Simulierte Überweisungen aktivieren", "启用模拟银行转账");
    private static string LimitLabel => Text("Orders per player per Sydney day", "Số đơn mỗi người chơi trong một ngày Sydney", "Bestellungen pro Spieler und Tag (Sydney)", "每位玩家每日订单数（悉尼时间）"); private static string PackageLabel => Text("Packages and prices", "Gói và giá", "Pakete und Preise", "礼包与价格"); private static string SaveLabel => Text("Save test settings", "Lưu cài đặt thử nghiệm", "Testeinstellungen speichern", "保存测试设置"); private static string ConfirmLabel => Text("Simulate bank confirmation", "Mô phỏng ngân hàng xác nhận", "Bankbestätigung simulieren", "模拟银行确认");
    protected override void OnInitialized()
    {
        // When the store is not registered, the fields keep their defaults: disabled, limit 0 and
        // an empty package list.
        _store = Services.GetService(typeof(WebsiteTestTopUpStore)) as WebsiteTestTopUpStore;
        if (_store is not null)
        {
            var s = _store.Settings;
            _enabled = s.BankSimulationEnabled; _limit = s.OrdersPerPlayerPerDay;
            _packages = JsonSerializer.Serialize(s.Packages, JsonOptions);
        }
    }
    /// <summary>
    /// Any language other than vi, de or zh falls back to English; a French UI culture, for
    /// example, gets the first argument.
    /// </summary>
    private static string Text(string en, string vi, string de, string zh) => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch { "vi" => vi, "de" => de, "zh" => zh, _ => en };

    private void Save()
    {
        // Text over 24,000 characters, or the JSON literal null, gives null packages and throws
        // JsonException, so both show the same message as malformed JSON and the store is never
        // called.
        try { TestCoinPackage[]? packages = _packages.Length <= 24_000 ? JsonSerializer.Deserialize<TestCoinPackage[]>(_packages, JsonOptions) : null; _store!.SaveSettings(new TestTopUpSettings(_enabled, _limit, packages ?? throw new JsonException())); _status = Text("Saved.", "Đã lưu.", "Gespeichert.", "已保存。"); }
        catch (Exception ex) when (ex is ArgumentException or JsonException or IOException or UnauthorizedAccessException) { _status = Text("Could not save. Check the package fields and order limit.", "Không lưu được. Kiểm tra các trường và giới hạn đơn.", "Speichern fehlgeschlagen. Prüfen Sie die Paketfelder und das Bestelllimit.", "无法保存。请检查礼包字段和订单限制。"); }
    }

    private async Task ConfirmAsync(TestTopUpOrder order)
    {
        // The finally block clears _confirming even if the confirmation throws, but the status
        // message is then left unchanged.
        WebsiteTestBankConfirmation confirmation = (WebsiteTestBankConfirmation)Services.GetService(typeof(WebsiteTestBankConfirmation))!; _confirming = true;
        try { bool ok = await confirmation.ConfirmAsync(order.Id, order.Reference, order.Package.PriceVnd); _status = ok ? Text("Demo credit confirmed.", "Đã xác nhận coin thử.", "Testgutschrift bestätigt.", "已确认测试代币到账。") : Text("The order cannot be credited.", "Đơn này không thể cộng coin.", "Die Bestellung kann nicht gutgeschrieben werden.", "此订单无法发放代币。"); }
        finally { _confirming = false; }
    }
}
