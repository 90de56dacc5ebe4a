/*
 * Provides an administrator page that loads the stored anti-cheat plug-in settings and activation
 * flag, lets them be edited, saves them back, and shows recent violation records from the audit
 * store. On initialization the page picks English or Vietnamese from the UI culture, then
 * LoadAsync reads the stored settings, keeps a detached copy in _configuration, and fills _entries
 * from the audit store. Form inputs built in BuildRenderTree write straight into _configuration
 * and _isActive through binders. SaveAsync clamps the values and pushes them through a
 * preview-then-confirm sequence, changing activation only when it differs from storage. Every
 * visible text passes through L, so switching language only needs a re-render.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using RENVOLOR.GameLogic.PlugIns.AntiCheat;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.Toast;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Access needs an authenticated user, and the named policy must also be met, because both
/// attributes apply.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/anti-cheat")]
public class AntiCheat : ComponentBase
{
    /// <summary>
    /// Dependencies are set by the component framework through [Inject] before OnInitializedAsync
    /// runs, so no method here checks them for null.
    /// </summary>
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider
    {
        get;
        set;
    }

    [Inject]
    private PluginWriteOperations PluginOperations
    {
        get;
        set;
    }

    [Inject]
    private IToastService ToastService
    {
        get;
        set;
    }

    [Inject]
    private ILogger<AntiCheat> Logger
    {
        get;
        set;
    }

    /// <summary>
    /// Holds the audit rows from the last reload or clear. It starts empty, so the table and the
    /// Clear button work before loading finishes.
    /// </summary>
    private List<AntiCheatViolationEntry> _entries = new List<AntiCheatViolationEntry>();

    /// <summary>
    /// Text typed into the log filter box. It changes on every keystroke because it is bound to
    /// oninput.
    /// </summary>
    private string _filter = string.Empty;

    /// <summary>
    /// Recomputed on each read. BuildRenderTree reads it once per render and keeps the result, so
    /// the count header and the table rows agree.
    /// </summary>
    private List<AntiCheatViolationEntry> FilteredEntries
    {
        get
        {
            // Blank or whitespace-only filter text means no filtering, and the same _entries list
            // instance is returned rather than a copy.
            if (!string.IsNullOrWhiteSpace(_filter))
            {
                // A row matches when any of five fields contains the text, ignoring case. For
                // example, the filter "192.168" keeps rows whose IP or details contain it.
                return _entries
                    .Where(
                        e => e.Account.Contains(_filter, StringComparison.OrdinalIgnoreCase) ||
                             e.Character.Contains(_filter, StringComparison.OrdinalIgnoreCase) ||
                             e.IpAddress.Contains(_filter, StringComparison.OrdinalIgnoreCase) ||
                             e.ViolationType.Contains(_filter, StringComparison.OrdinalIgnoreCase) ||
                             e.Details.Contains(_filter, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            }

            return _entries;
        }
    }

    /// <summary>
    /// Language must be chosen before loading, because LoadAsync may set _statusMessage through
    /// error paths that show ex.Message; later messages use L.
    /// </summary>
    protected override Task OnInitializedAsync()
    {
        var culture = System.Globalization.CultureInfo.CurrentUICulture;
        // Only the two-letter code is compared, so both "vi" and "vi-VN" select Vietnamese and
        // every other culture falls back to English.
        _isVi = culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
        // The returned task is awaited by the framework. The first render happens while _isLoading
        // is still true and shows the loading text.
        return LoadAsync();
    }

    /// <summary>
    /// Picks one of the two strings passed in by the current _isVi flag. Callers always pass both
    /// translations inline, so no resource lookup is involved.
    /// </summary>
    private string L(string en, string vi)
    {
        return _isVi ? vi : en;
    }

    /// <summary>
    /// Only flips the flag. The event callback that calls it triggers a re-render, and that
    /// re-render re-evaluates every L call with the new language.
    /// </summary>
    private void SetLanguage(bool vi)
    {
        _isVi = vi;
    }

    /// <summary>
    /// Uses the configured FileName when settings are loaded and otherwise the fixed relative path.
    /// The list is replaced wholesale, so any rows cleared elsewhere vanish on refresh.
    /// </summary>
    private void ReloadAudit()
    {
        var path = _configuration?.FileName ?? "../save/renvolor-state.json";
        _entries = AntiCheatAuditStore.Open(path).ListRecent();
    }

    /// <summary>
    /// Uses the same path rule as ReloadAudit, so both act on the same store.
    /// </summary>
    private void ClearAudit()
    {
        var path = _configuration?.FileName ?? "../save/renvolor-state.json";
        var store = AntiCheatAuditStore.Open(path);
        // The store is cleared first and the local list is then replaced with a new empty one. The
        // table empties without a reload, and the Clear button becomes disabled because
        // _entries.Count is 0.
        store.Clear();
        _entries = new List<AntiCheatViolationEntry>();
        _statusIsError = false;
        // The status banner is success-styled because _statusIsError was reset above.
        _statusMessage = L(
            "Audit log cleared.",
            "Đã xóa nhật ký vi phạm.");
    }

    /// <summary>
    /// Sets _isLoading for the whole read. The finally block resets it on success and on failure
    /// alike, so the page never stays stuck on the loading text.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            // The first tuple element is discarded. Only the activation flag and the typed
            // configuration, which may be null when nothing is stored, are used.
            var (_, isActive, configuration) =
                await PlugInSettings.ReadStoredAsync<AntiCheatConfiguration>(
                    PersistenceContextProvider,
                    typeof(AntiCheatPlugIn),
                    CancellationToken.None).ConfigureAwait(true);
            _isActive = isActive;
            // A missing stored configuration falls back to a default-constructed one, so
            // _configuration is non-null after a successful load.
            var cfg = configuration ?? new AntiCheatConfiguration();
            // Serializing and deserializing yields a new instance with the same public values.
            // Binders then edit this instance, not the object ReadStoredAsync returned.
            var json = JsonSerializer.Serialize(cfg);
            _configuration = JsonSerializer.Deserialize<AntiCheatConfiguration>(json)
                             ?? new AntiCheatConfiguration();
            // The audit reload runs after _configuration is set, so it uses the configured
            // FileName rather than the fallback path.
            ReloadAudit();
        }
        catch (Exception ex)
        {
            // On failure _configuration may remain null. BuildRenderTree then keeps showing the
            // loading text beneath the error banner.
            Logger.LogError(ex, "Error loading AntiCheat configuration.");
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Starts true, so the very first render, before LoadAsync completes, shows the loading
    /// paragraph instead of the form.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Null until a load succeeds. SaveAsync returns early and BuildRenderTree stops after the
    /// loading text while it is null.
    /// </summary>
    private AntiCheatConfiguration _configuration;

    /// <summary>
    /// Bound to the "Plug-in Active" switch. SaveAsync compares it with the stored flag to decide
    /// whether an activation change is needed.
    /// </summary>
    private bool _isActive;

    /// <summary>
    /// True while SaveAsync runs. It disables all three action buttons so a second save or a clear
    /// cannot start mid-save.
    /// </summary>
    private bool _isSaving;

    private bool _isVi;

    /// <summary>
    /// When null or whitespace, no banner is rendered. SaveAsync clears it at the start so an old
    /// message does not linger.
    /// </summary>
    private string _statusMessage;

    /// <summary>
    /// Chooses red or green styling for the status banner.
    /// </summary>
    private bool _statusIsError;

    /// <summary>
    /// Saves in up to four server calls: a configuration preview and commit, then, only when
    /// needed, an activation preview and commit. Errors at any step show a toast and a red banner.
    /// </summary>
    private async Task SaveAsync()
    {
        var cfg = _configuration;
        // The local copy is taken once, so the rest of the method works on one instance even if
        // _configuration were reassigned during an await.
        if (cfg is null)
        {
            return;
        }

        _isSaving = true;
        _statusMessage = null;
        _statusIsError = false;
        try
        {
            // Clamping writes back into the bound object, so after a save the form shows the
            // clamped values. For example, entering 150 connections becomes 100, and 0.1 latency
            // tolerance becomes 0.3.
            cfg.MaxConnectionsPerIp = Math.Clamp(cfg.MaxConnectionsPerIp, 0, 100);
            cfg.BaseMinAttackIntervalMs = Math.Clamp(cfg.BaseMinAttackIntervalMs, 50, 2000);
            cfg.MinimumAttackIntervalFloorMs = Math.Clamp(cfg.MinimumAttackIntervalFloorMs, 30, 1000);
            cfg.LatencyToleranceFactor = Math.Clamp(cfg.LatencyToleranceFactor, 0.3, 1.5);
            cfg.HitHackMaxAgility = Math.Clamp(cfg.HitHackMaxAgility, 1000, 65535);
            cfg.StrikesBeforeDisconnect = Math.Clamp(cfg.StrikesBeforeDisconnect, 0, 1000);
            cfg.StrikeWindowMinutes = Math.Clamp(cfg.StrikeWindowMinutes, 1, 1440);
            // The HTML min/max attributes on the inputs do not stop typed values, so these clamps
            // are what actually bound what gets stored.
            cfg.MaxAuditEntries = Math.Clamp(cfg.MaxAuditEntries, 50, 5000);

            // Wraps the settings in a plug-in configuration envelope only to get its serialized
            // CustomConfiguration text. An absent text becomes "{}".
            var envelope = new PlugInConfiguration();
            envelope.SetConfiguration(cfg);
            var customJson = envelope.CustomConfiguration ?? "{}";
            // The plug-in is identified by the GUID of its type, and both operation calls below
            // use the same id.
            var pluginId = typeof(AntiCheatPlugIn).GUID;

            // Called first with false and no token as a preview. The result is read only for a
            // "confirmationToken" value.
            var previewConfig = await PluginOperations.ReplaceFromPanelAsync(
                pluginId,
                cfg,
                customJson,
                false,
                null,
                CancellationToken.None).ConfigureAwait(true);
            // The null-conditional means a missing token property gives null instead of throwing,
            // and no commit call is made in that case.
            var token = previewConfig["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                // The second call repeats the same payload with true and the token from the
                // preview, which commits the replacement.
                await PluginOperations.ReplaceFromPanelAsync(
                    pluginId,
                    cfg,
                    customJson,
                    true,
                    token,
                    CancellationToken.None).ConfigureAwait(true);
            }

            // Re-reads the stored activation after the configuration write, so the comparison
            // below reflects storage at this moment rather than at page load.
            var (_, storedActive, _) =
                await PlugInSettings.ReadStoredAsync<AntiCheatConfiguration>(
                    PersistenceContextProvider,
                    typeof(AntiCheatPlugIn),
                    CancellationToken.None).ConfigureAwait(true);
            // Skips both activation calls when storage already matches the switch. A save that
            // only changes settings makes two server calls instead of four.
            if (storedActive != _isActive)
            {
                // Follows the same preview-then-confirm pattern as the configuration replacement,
                // keyed by its own token.
                var previewActive = await PluginOperations.SetActiveAsync(
                    pluginId,
                    _isActive,
                    false,
                    null,
                    CancellationToken.None).ConfigureAwait(true);
                var activeToken = previewActive["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(
                        pluginId,
                        _isActive,
                        true,
                        activeToken,
                        CancellationToken.None).ConfigureAwait(true);
                }
            }

            // The success banner and toast are set only after every step above returned without
            // throwing.
            _statusMessage = L(
                "Anti-cheat settings saved.",
                "Đã lưu cài đặt chống gian lận.");
            ToastService.ShowSuccess(_statusMessage);
        }
        catch (Exception ex)
        {
            // The exception message is shown to the administrator as-is in both the banner and the
            // toast.
            Logger.LogError(ex, "Error saving AntiCheat configuration.");
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Runs on success and on failure, so the buttons are always re-enabled.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Builds the page by hand with explicit sequence numbers. Each number must stay fixed for its
    /// position so the renderer can diff frames, and inserting elements means choosing unused
    /// numbers rather than renumbering.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var title = L("Anti-Cheat Authority & Violation Log", "Kiểm Soát Chống Gian Lận & Nhật Ký Vi Phạm");
        // The page title component receives its text through a child-content fragment built from
        // the same title string as the heading.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(0, title)));
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(6, "h3");
        builder.AddAttribute(7, "class", "mb-0");
        builder.AddContent(8, title);
        builder.CloseElement();
        builder.CloseElement();
        // The help component gets a resource text plus the bullet list built by RenderHelpList as
        // its child content.
        builder.OpenComponent<PageHelp>(9);
        builder.AddComponentParameter(10, "Text", Resources.PageHelpTextAntiCheat);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)RenderHelpList);
        builder.CloseComponent();
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "btn-group btn-group-sm");
        builder.AddAttribute(14, "role", "group");
        builder.AddAttribute(15, "aria-label", L("Language", "Ngôn ngữ"));
        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "type", "button");
        // The active language button is styled primary and the other outlined. Both are driven by
        // _isVi.
        builder.AddAttribute(18, "class", "btn " + (!_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(false)));
        builder.AddAttribute(20, "title", Resources.PageHelpHintLanguageEn);
        builder.AddContent(21, "English");
        builder.CloseElement();
        builder.OpenElement(22, "button");
        builder.AddAttribute(23, "type", "button");
        builder.AddAttribute(24, "class", "btn " + (_isVi ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(true)));
        builder.AddAttribute(26, "title", Resources.PageHelpHintLanguageVi);
        builder.AddContent(27, "Tiếng Việt");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The status banner renders above the form and also while loading, so a load error is
        // visible even though the form is not.
        if (!string.IsNullOrWhiteSpace(_statusMessage))
        {
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "alert " + (_statusIsError ? "alert-danger" : "alert-success") + " py-2 mb-3");
            builder.AddContent(30, _statusMessage);
            builder.CloseElement();
        }

        // Returns early with only the header, banner and loading text. Nothing below runs until
        // _configuration exists and loading has finished.
        if (_isLoading || _configuration is null)
        {
            builder.OpenElement(31, "p");
            builder.AddContent(32, L("Loading...", "Đang tải..."));
            builder.CloseElement();
            return;
        }

        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "card mb-3");
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "card-header");
        builder.AddContent(37, L("Enforcement Settings", "Cài Đặt Kiểm Soát"));
        builder.CloseElement();
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "card-body");
        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "row g-3");

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "col-12 d-flex flex-wrap gap-3");
        // Each helper call is wrapped in its own region, which gives it a separate sequence-number
        // scope, so the helpers can reuse 0 and upward every time without clashing.
        builder.OpenRegion(44);
        // Bound to _isActive rather than to the configuration object, so it is saved through the
        // activation calls, not the configuration replacement.
        RenderCheckBox(
            builder,
            "form-check form-switch",
            "acActive",
            _isActive,
            value => _isActive = value,
            L("Activate plug-in instance in the running server.", "Kích hoạt plug-in trong máy chủ."),
            L("Plug-in Active", "Kích Hoạt Plug-in"));
        builder.CloseRegion();
        builder.OpenRegion(45);
        RenderCheckBox(
            builder,
            "form-check form-switch",
            "acEnabled",
            _configuration.Enabled,
            value => _configuration.Enabled = value,
            L("Master toggle for per-IP cap, attack cadence checks, and violation logging.", "Công tắc chính bật giới hạn IP, kiểm tra tốc độ đánh và ghi nhật ký."),
            L("Enforcement Enabled", "Bật Xử Lý Vi Phạm"));
        builder.CloseRegion();
        builder.OpenRegion(46);
        RenderCheckBox(
            builder,
            "form-check",
            "acLoopback",
            _configuration.ExemptLoopbackFromIpLimit,
            value => _configuration.ExemptLoopbackFromIpLimit = value,
            L("Skip 127.0.0.1 / ::1 from per-IP connection limits.", "Không áp dụng giới hạn IP đối với địa chỉ 127.0.0.1 / ::1."),
            L("Exempt Loopback IP", "Miễn Trừ Loopback"));
        builder.CloseRegion();
        builder.OpenRegion(47);
        RenderCheckBox(
            builder,
            "form-check",
            "acIpLogOnly",
            _configuration.IpLimitLogOnly,
            value => _configuration.IpLimitLogOnly = value,
            L("Over the per-IP limit: only write it to the audit log, the player stays connected (families, internet cafes and mobile networks share addresses).", "Vượt giới hạn IP: chỉ ghi vào nhật ký, người chơi vẫn ở lại (gia đình, quán net và mạng di động dùng chung địa chỉ)."),
            L("IP Limit: Log Only", "Giới Hạn IP: Chỉ Ghi Nhật Ký"));
        builder.CloseRegion();
        builder.OpenRegion(48);
        RenderCheckBox(
            builder,
            "form-check",
            "acSafe",
            _configuration.LogSafeZoneAttempts,
            value => _configuration.LogSafeZoneAttempts = value,
            L("Record blocked attack attempts inside town safe zones.", "Ghi lại các lần cố gắng đánh khi đứng trong vùng an toàn."),
            L("Log Safe-Zone Attacks", "Ghi Đánh Vùng An Toàn"));
        builder.CloseRegion();
        builder.CloseElement();

        builder.OpenRegion(49);
        RenderNumberField(
            builder,
            "col-md-3",
            L("Max Connections / IP", "Giới Hạn IP"),
            L("Max concurrent authenticated players per IP (0 = unlimited).", "Số kết nối tối đa trên mỗi IP (0 = không giới hạn)."),
            "0",
            "100",
            _configuration.MaxConnectionsPerIp,
            value => _configuration.MaxConnectionsPerIp = value);
        builder.CloseRegion();
        builder.OpenRegion(50);
        // This is the only number field given an id and help text, so its label is linked with
        // "for" and a help line with id "acStrikeLimitHelp" is rendered.
        RenderNumberField(
            builder,
            "col-md-3",
            L("Strike Limit (log only)", "Ngưỡng Vi Phạm (chỉ ghi lại)"),
            L("Violations within the window at which the player is flagged: written to the anti-cheat log and the Activity Log, and told to the GMs online. Log only: the player is never disconnected (0 = no flag).", "Số lần vi phạm trong cửa sổ để đánh dấu người chơi: ghi vào nhật ký chống gian lận và Nhật Ký Hoạt Động, và báo cho GM đang trực tuyến. Chỉ ghi lại: người chơi không bao giờ bị ngắt kết nối (0 = không đánh dấu)."),
            "0",
            "1000",
            _configuration.StrikesBeforeDisconnect,
            value => _configuration.StrikesBeforeDisconnect = value,
            "acStrikeLimit",
            L("Only logs. Nobody is disconnected.", "Chỉ ghi lại. Không ai bị ngắt kết nối."));
        builder.CloseRegion();
        builder.OpenRegion(51);
        RenderNumberField(
            builder,
            "col-md-3",
            L("Strike Window (min)", "Cửa Sổ (phút)"),
            L("Rolling strike window in minutes.", "Thời gian cửa sổ tính dồn vi phạm (phút)."),
            "1",
            "1440",
            _configuration.StrikeWindowMinutes,
            value => _configuration.StrikeWindowMinutes = value);
        builder.CloseRegion();
        builder.OpenRegion(52);
        RenderNumberField(
            builder,
            "col-md-3",
            L("Max Audit Entries", "Số Dòng Nhật Ký Tối Đa"),
            L("Maximum recent audit records kept.", "Số dòng nhật ký tối đa lưu giữ."),
            "50",
            "5000",
            _configuration.MaxAuditEntries,
            value => _configuration.MaxAuditEntries = value);
        builder.CloseRegion();

        // The checkbox is wrapped in a column div so it lines up in the same grid row as the
        // number fields.
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "col-md-3");
        builder.OpenRegion(55);
        RenderCheckBox(
            builder,
            "form-check mt-4",
            "acFreq",
            _configuration.EnableAttackFrequencyCheck,
            value => _configuration.EnableAttackFrequencyCheck = value,
            L("Check millisecond intervals between consecutive attacks against attack speed.", "Kiểm tra khoảng cách giữa các đòn đánh dựa trên Tốc Độ Đánh."),
            L("Attack Rate Check", "Kiểm Tra Nhịp Đánh"));
        builder.CloseRegion();
        builder.CloseElement();
        builder.OpenRegion(56);
        RenderNumberField(
            builder,
            "col-md-3",
            L("Base Min Interval (ms)", "Trễ Cơ Bản (ms)"),
            L("Base minimum interval at 0 Attack Speed (ms).", "Khoảng trễ tối thiểu ở 0 tốc độ đánh (ms)."),
            "50",
            "2000",
            _configuration.BaseMinAttackIntervalMs,
            value => _configuration.BaseMinAttackIntervalMs = value);
        builder.CloseRegion();
        builder.OpenRegion(57);
        RenderNumberField(
            builder,
            "col-md-3",
            L("Floor Interval (ms)", "Ngưỡng Tối Thiểu (ms)"),
            L("Absolute floor regardless of agility/buffs (ms).", "Ngưỡng tối thiểu tuyệt đối bất kể nhanh nhẹn (ms)."),
            "30",
            "1000",
            _configuration.MinimumAttackIntervalFloorMs,
            value => _configuration.MinimumAttackIntervalFloorMs = value);
        builder.CloseRegion();

        // The latency factor is a double, so it is built inline rather than through
        // RenderNumberField, which only handles int values.
        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "col-md-3");
        builder.OpenElement(60, "label");
        builder.AddAttribute(61, "class", "form-label");
        builder.AddAttribute(62, "title", L("Latency jitter factor (0.5 - 1.5, default 0.7).", "Hệ số bù độ trễ mạng (0.5 - 1.5, mặc định 0.7)."));
        builder.AddContent(63, L("Latency Tolerance", "Dung Sai Mạng"));
        builder.CloseElement();
        builder.OpenElement(64, "input");
        builder.AddAttribute(65, "type", "number");
        builder.AddAttribute(66, "step", "0.05");
        builder.AddAttribute(67, "class", "form-control form-control-sm");
        builder.AddAttribute(68, "min", "0.3");
        builder.AddAttribute(69, "max", "1.5");
        // Invariant culture keeps "." as the decimal point in the value, for example 0.7,
        // regardless of the server culture.
        builder.AddAttribute(70, "value", BindConverter.FormatValue(_configuration.LatencyToleranceFactor, CultureInfo.InvariantCulture));
        // The binder parses the changed text with the same invariant culture and writes it into
        // the configuration on change, not on each keystroke.
        builder.AddAttribute(71, "onchange", EventCallback.Factory.CreateBinder(this, (double value) => _configuration.LatencyToleranceFactor = value, _configuration.LatencyToleranceFactor, CultureInfo.InvariantCulture));
        // Tells the renderer that the binder updates the "value" attribute, so the browser's
        // current text is kept in sync on re-render.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "col-md-4");
        builder.OpenRegion(74);
        RenderCheckBox(
            builder,
            "form-check",
            "acAgi",
            _configuration.EnableHitHackAgilityCheck,
            value => _configuration.EnableHitHackAgilityCheck = value,
            L("Flag players exceeding the maximum Agility threshold during combat.", "Cảnh báo nhân vật có Nhanh Nhẹn vượt trần cho phép khi tấn công."),
            L("Enable Max Agility Guard", "Giới Hạn Trần Nhanh Nhẹn"));
        builder.CloseRegion();
        builder.CloseElement();
        builder.OpenRegion(75);
        RenderNumberField(
            builder,
            "col-md-4",
            L("Max Agility Cap", "Trần Nhanh Nhẹn"),
            L("Maximum Agility allowed before flagging hit-hack.", "Trần Nhanh Nhẹn tối đa."),
            "1000",
            "65535",
            _configuration.HitHackMaxAgility,
            value => _configuration.HitHackMaxAgility = value);
        builder.CloseRegion();
        builder.CloseElement();

        // These buttons sit inside the settings card body. The three CloseElement calls after the
        // group close the row, the card body and the card.
        builder.OpenElement(76, "div");
        builder.AddAttribute(77, "class", "mt-3 d-flex flex-wrap gap-2");
        builder.OpenElement(78, "button");
        builder.AddAttribute(79, "type", "button");
        builder.AddAttribute(80, "class", "btn btn-primary btn-sm");
        builder.AddAttribute(81, "disabled", _isSaving);
        // The save handler is async. The framework awaits it and re-renders after it finishes,
        // which shows the new banner and re-enables the buttons.
        builder.AddAttribute(82, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddAttribute(83, "title", Resources.PageHelpHintSave);
        builder.AddContent(84, L("Save Settings", "Lưu Cài Đặt"));
        builder.CloseElement();
        builder.OpenElement(85, "button");
        builder.AddAttribute(86, "type", "button");
        builder.AddAttribute(87, "class", "btn btn-outline-secondary btn-sm");
        builder.AddAttribute(88, "disabled", _isSaving);
        // Refresh only re-reads the audit store. It does not reload settings, so unsaved form
        // edits are kept.
        builder.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ReloadAudit));
        builder.AddAttribute(90, "title", Resources.PageHelpHintRefresh);
        builder.AddContent(91, L("Refresh Log", "Làm Mới Nhật Ký"));
        builder.CloseElement();
        builder.OpenElement(92, "button");
        builder.AddAttribute(93, "type", "button");
        builder.AddAttribute(94, "class", "btn btn-outline-danger btn-sm");
        // Clear is disabled during a save and when the unfiltered list is empty. A filter with no
        // matches still leaves it enabled while entries exist.
        builder.AddAttribute(95, "disabled", _isSaving || _entries.Count == 0);
        builder.AddAttribute(96, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearAudit));
        builder.AddAttribute(97, "title", Resources.PageHelpHintDelete);
        builder.AddContent(98, L("Clear Log", "Xóa Nhật Ký"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Read once so the header count and the rows come from the same filtered list.
        var filtered = FilteredEntries;
        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "card");
        builder.OpenElement(101, "div");
        builder.AddAttribute(102, "class", "card-header d-flex flex-wrap justify-content-between align-items-center gap-2");
        builder.OpenElement(103, "span");
        // The count is the full filtered size, which may exceed the at most 100 rows drawn below.
        builder.AddContent(104, L($"Violation Audit Log ({filtered.Count})", $"Nhật Ký Vi Phạm ({filtered.Count})"));
        builder.CloseElement();
        builder.OpenElement(105, "input");
        builder.AddAttribute(106, "type", "text");
        builder.AddAttribute(107, "class", "form-control form-control-sm");
        builder.AddAttribute(108, "style", "width: 240px;");
        builder.AddAttribute(109, "placeholder", L("Filter account, char, IP, type...", "Lọc tài khoản, nhân vật, IP..."));
        builder.AddAttribute(110, "value", BindConverter.FormatValue(_filter));
        // Bound to oninput, so every keystroke updates _filter and re-renders with a new filtered
        // list.
        builder.AddAttribute(111, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _filter = value, _filter));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(112, "div");
        builder.AddAttribute(113, "class", "table-responsive");
        builder.OpenElement(114, "table");
        builder.AddAttribute(115, "class", "table table-sm table-hover mb-0 align-middle");
        builder.OpenElement(116, "thead");
        builder.OpenElement(117, "tr");
        builder.OpenElement(118, "th");
        builder.AddContent(119, L("Time (Sydney)", "Thời Gian (Sydney)"));
        builder.CloseElement();
        builder.OpenElement(120, "th");
        builder.AddContent(121, L("Type", "Loại"));
        builder.CloseElement();
        builder.OpenElement(122, "th");
        builder.AddContent(123, L("Account / Char", "Tài Khoản / Nhân Vật"));
        builder.CloseElement();
        builder.OpenElement(124, "th");
        builder.AddContent(125, L("IP", "IP"));
        builder.CloseElement();
        builder.OpenElement(126, "th");
        builder.AddContent(127, L("Details", "Chi Tiết"));
        builder.CloseElement();
        builder.OpenElement(128, "th");
        builder.AddContent(129, L("Action", "Xử Lý"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(130, "tbody");
        // The empty message spans all six columns and also appears when entries exist but none
        // match the filter.
        if (filtered.Count == 0)
        {
            builder.OpenElement(131, "tr");
            builder.OpenElement(132, "td");
            builder.AddAttribute(133, "colspan", "6");
            builder.AddAttribute(134, "class", "text-center text-muted py-3");
            builder.AddContent(135, L("No anti-cheat events recorded.", "Chưa có sự kiện vi phạm nào."));
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // At most the first 100 filtered entries are drawn, in the order the store returned
            // them.
            foreach (var entry in filtered.Take(100))
            {
                builder.OpenElement(136, "tr");
                builder.OpenElement(137, "td");
                builder.AddAttribute(138, "class", "small text-nowrap");
                // The timestamp is shown as the entry already formats it; no conversion happens
                // here.
                builder.AddContent(139, entry.OccurredAtSydney);
                builder.CloseElement();
                builder.OpenElement(140, "td");
                builder.OpenElement(141, "span");
                builder.AddAttribute(142, "class", "badge bg-warning text-dark");
                builder.AddContent(143, entry.ViolationType);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(144, "td");
                builder.AddAttribute(145, "class", "small");
                builder.AddContent(146, entry.Account);
                builder.AddContent(147, " / ");
                builder.OpenElement(148, "strong");
                builder.AddContent(149, entry.Character);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(150, "td");
                builder.AddAttribute(151, "class", "small");
                builder.OpenElement(152, "code");
                builder.AddContent(153, entry.IpAddress);
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(154, "td");
                builder.AddAttribute(155, "class", "small");
                builder.AddContent(156, entry.Details);
                builder.CloseElement();
                builder.OpenElement(157, "td");
                builder.OpenElement(158, "span");
                // Only an ActionTaken exactly equal to "Disconnected", case-sensitive, gets the
                // red badge. Every other value is grey.
                builder.AddAttribute(159, "class", "badge " + (entry.ActionTaken == "Disconnected" ? "bg-danger" : "bg-secondary"));
                builder.AddContent(160, entry.ActionTaken);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Draws the bullet list passed as child content to the help component. Its sequence numbers
    /// are independent because it renders inside its own fragment.
    /// </summary>
    private void RenderHelpList(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        builder.AddAttribute(1, "class", "mb-0 mt-1");
        builder.OpenElement(2, "li");
        builder.AddContent(3, L("Enable this plug-in to enforce a per-IP concurrent login cap, agility-scaled attack interval checks, optional max-agility hit cap, and safe-zone attack auditing.", "Bật plug-in để giới hạn số tài khoản cùng một IP, kiểm tra nhịp độ đánh theo Nhanh Nhẹn và ghi nhật ký đánh trong vùng an toàn."));
        builder.CloseElement();
        builder.OpenElement(4, "li");
        builder.AddContent(5, L("Keep Loopback Exempt enabled when all web players connect locally unless Relay:SendClientAddress forwards real player IPs.", "Giữ Miễn Trừ Loopback khi mọi người chơi web đi qua cầu nối nội bộ mà chưa bật chuyển tiếp IP thật."));
        builder.CloseElement();
        builder.OpenElement(6, "li");
        builder.AddContent(7, L("All violations are saved under save/renvolor-state.json (antiCheatAudit) with Sydney timestamps.", "Mọi vi phạm được lưu trong save/renvolor-state.json (mục antiCheatAudit) theo múi giờ Sydney."));
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a labelled checkbox whose change event calls setter with the new bool. The id links
    /// the label to the input, so clicking the label toggles the box.
    /// </summary>
    private void RenderCheckBox(RenderTreeBuilder builder, string cssClass, string id, bool value, Action<bool> setter, string title, string text)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "class", "form-check-input");
        builder.AddAttribute(5, "type", "checkbox");
        // The current value is formatted for the "checked" attribute, so the box reflects the
        // field each time the page renders.
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        // The binder receives the current value as well as the setter. Handlers here only write
        // fields, and the re-render after the event shows the new state.
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        // A newline between input and label gives the same spacing as markup written across two
        // lines.
        builder.AddMarkupContent(8, "\n");
        builder.OpenElement(9, "label");
        builder.AddAttribute(10, "class", "form-check-label");
        builder.AddAttribute(11, "for", id);
        builder.AddAttribute(12, "title", title);
        builder.AddContent(13, text);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a labelled integer input. min and max are passed as strings only for the HTML
    /// attributes; SaveAsync enforces the stored range. inputId and help are optional.
    /// </summary>
    private void RenderNumberField(
        RenderTreeBuilder builder,
        string columnClass,
        string label,
        string title,
        string min,
        string max,
        int value,
        Action<int> setter,
        string inputId = null,
        string help = null)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        // The label's "for" and the input's id are added only when an id is given. Without one the
        // label is not linked to the input.
        if (inputId is not null)
        {
            builder.AddAttribute(4, "for", inputId);
        }

        builder.AddAttribute(5, "title", title);
        builder.AddContent(6, label);
        builder.CloseElement();
        builder.OpenElement(7, "input");
        if (inputId is not null)
        {
            builder.AddAttribute(8, "id", inputId);
        }

        builder.AddAttribute(9, "type", "number");
        builder.AddAttribute(10, "class", "form-control form-control-sm");
        builder.AddAttribute(11, "min", min);
        builder.AddAttribute(12, "max", max);
        // Invariant culture keeps integers free of culture-specific group separators in the value
        // attribute.
        builder.AddAttribute(13, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        // Typed text is parsed with the same invariant culture and handed to setter on change,
        // which writes straight into the bound configuration.
        builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        // The help line's id is built from inputId. A call with help but no inputId would produce
        // the id "Help"; the single caller passing help also passes an id.
        if (help is not null)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "form-text");
            builder.AddAttribute(17, "id", inputId + "Help");
            builder.AddContent(18, help);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
