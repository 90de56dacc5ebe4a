/*
 * Renders an admin page that edits the stored configuration of the Season 9 events plug-in and can
 * start its events on demand. On initialization it reads the stored settings and active flag,
 * keeps a JSON round-tripped working copy, and turns each daily-time list and each invasion's maps
 * and times into comma-joined text that the inputs bind to. Inputs write straight into that copy
 * or those text fields. Nothing is persisted until Save All parses the text back into lists,
 * writes the configuration, and writes the active flag only when it changed, each through a
 * two-step confirm flow. Trigger buttons send an event key to the plug-in together with the game
 * server contexts found in the service provider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.SeasonNineEvents;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components.Toast;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// The Season 9 "Events" page: one grouped settings panel for Acheron Guardian, Arca Battle,
/// Chaos Castle Survival, Tormented Square, the invasion manager and the Uruk Mountain guards of the
/// Season 9 Events Plug-In (<see cref="SeasonNineEventsPlugIn"/>). Every daily time for each event is
/// editable and every event can be triggered manually without waiting for its time.
/// Administrator-only.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/s9-events")]
public class S9Events : ComponentBase
{
    /// <summary>
    /// Working copy that the form edits. It stays null until LoadAsync succeeds. SaveAsync returns
    /// early while it is null, and the render tree shows only the loading text.
    /// </summary>
    private SeasonNineEventsConfiguration? _configuration;
    /// <summary>
    /// One editor per invasion entry of the working copy. Each wraps the same entry object, so
    /// checkbox and number edits land on the configuration at once, while maps and times stay as
    /// text until SaveAsync parses them.
    /// </summary>
    private List<InvasionRowEditor> _invasionRows = new();

    /// <summary>
    /// Comma-separated text forms of the four daily-time lists. The initial values only show until
    /// LoadAsync replaces them with the stored lists, and SaveAsync splits them back into the
    /// configuration.
    /// </summary>
    private string _acheronTimesText = "23:00";
    private string _arcaTimesText = "22:00";
    private string _ccsTimesText = string.Empty;
    private string _tsTimesText = "17:30, 19:00, 20:30, 22:00, 23:30";

    /// <summary>
    /// Starts true so the first render, made while OnInitializedAsync is still awaiting, shows the
    /// loading text instead of empty cards.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Desired plug-in active state as edited on the page. SaveAsync compares it with the stored
    /// flag, so the activation call runs only when the two differ.
    /// </summary>
    private bool _isActive;
    private bool _isSaving;
    /// <summary>
    /// Text for the alert banner. _statusIsError picks danger or success styling for it.
    /// </summary>
    private string? _statusMessage;
    private bool _statusIsError;
    /// <summary>
    /// Page-local language code read by T. Only "vi", "de" and "zh-CN" select their own text, and
    /// any other value falls back to English.
    /// </summary>
    private string _lang = "en";

    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    /// <summary>
    /// Resolved at trigger time to find the running game servers whose contexts are passed to the
    /// plug-in.
    /// </summary>
    [Inject] private IServiceProvider ServiceProvider { get; set; } = null!;
    [Inject] private ILogger<S9Events> Logger { get; set; } = null!;

    /// <summary>
    /// Picks the starting language from the UI culture's two-letter code, for example "zh" to
    /// "zh-CN" and "fr" to "en". The language is set before the await, so even the loading text is
    /// already localized.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Default language follows the current UI culture.
        _lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "vi" => "vi",
            "de" => "de",
            "zh" => "zh-CN",
            _ => "en",
        };
        // ConfigureAwait(true) keeps the continuation on the component's synchronization context,
        // where Blazor expects component state to change.
        await LoadAsync().ConfigureAwait(true);
    }

    /// <summary>Switches the labels to another language without losing edits.</summary>
    private void SetLanguage(string lang)
    {
        // Only the code changes. Edits live in the working copy and text fields, which the next
        // render reuses, so switching language keeps unsaved edits. The click's event callback
        // causes that rerender.
        _lang = lang;
    }

    /// <summary>Returns the localized label for the current language.</summary>
    private string T(string en, string vi, string de, string zh) => _lang switch
    {
        "vi" => vi,
        "de" => de,
        "zh-CN" => zh,
        _ => en,
    };

    /// <summary>
    /// Reads the stored plug-in settings, keeps the active flag, and builds the working copy by
    /// serializing and deserializing the stored configuration, so form edits land on a new object
    /// rather than the one the read returned. Errors go to the log, the banner and a toast. The
    /// finally clears the loading flag even after a failure, though the form still renders only
    /// once a configuration exists.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            (_, var plugInIsActive, var configuration) = await PlugInSettings.ReadStoredAsync<SeasonNineEventsConfiguration>(
                PersistenceContextProvider,
                typeof(SeasonNineEventsPlugIn), default).ConfigureAwait(true);

            _isActive = plugInIsActive;

            // A plug-in without stored custom configuration falls back to a default-constructed
            // configuration.
            configuration ??= new SeasonNineEventsConfiguration();
            // The JSON round trip yields a separate copy. If deserialization returns null, a fresh
            // default is used instead.
            _configuration = JsonSerializer.Deserialize<SeasonNineEventsConfiguration>(
                JsonSerializer.Serialize(configuration))
                ?? new SeasonNineEventsConfiguration();

            // Lists become ", "-joined text, so ["17:30","19:00"] shows as "17:30, 19:00" and an
            // empty list shows as an empty field.
            _acheronTimesText = string.Join(", ", _configuration.AcheronGuardianDailyTimes);
            _arcaTimesText    = string.Join(", ", _configuration.ArcaBattleDailyTimes);
            _ccsTimesText     = string.Join(", ", _configuration.ChaosCastleSurvivalDailyTimes);
            _tsTimesText      = string.Join(", ", _configuration.TormentedSquareDailyTimes);

            // Entries are wrapped, not copied, so row edits change the objects inside
            // _configuration.Invasions, which SaveAsync later serializes.
            _invasionRows = [.. _configuration.Invasions.Select(static entry => new InvasionRowEditor(entry))];
        }
        catch (Exception ex)
        {
            // The exception message is shown both in the banner and in a toast.
            Logger.LogError(ex, "Error loading Season 9 event settings.");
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
    /// Starts one event immediately. It collects the contexts of registered manageable servers that
    /// also provide a game server context and passes them, with the key, to the plug-in. "Ok" gives
    /// a success banner and toast, while "AlreadyRunning" and "SeasonMismatch" give specific
    /// errors. Any other result is shown as a hint to activate and save first. Only success and
    /// thrown exceptions raise a toast.
    /// </summary>
    private async Task TriggerEventNowAsync(string eventKey)
    {
        try
        {
            // When no server list is registered, an empty list is used, so the plug-in is called
            // with no contexts rather than failing here. Servers that don't implement
            // IGameServerContextProvider are skipped.
            var contexts = (ServiceProvider.GetService<IList<IManageableServer>>() ?? [])
                .OfType<IGameServerContextProvider>()
                .Select(s => s.Context)
                .ToList();

            // Keys sent from this page are "acheron", "arca", "ccs", "tsquare", "uruk", and
            // "invasion:" followed by an entry id.
            var result = await SeasonNineEventsPlugIn.TriggerEventNowAsync(contexts, eventKey).ConfigureAwait(true);
            switch (result)
            {
                case "Ok":
                    _statusIsError = false;
                    _statusMessage = T(
                        $"Triggered Season 9 event ({eventKey}).",
                        $"Đã kích hoạt sự kiện Season 9 ({eventKey}).",
                        $"Season-9-Event ({eventKey}) gestartet.",
                        $"已触发第 9 赛季活动 ({eventKey})。");
                    ToastService.ShowSuccess(_statusMessage);
                    break;
                case "AlreadyRunning":
                    _statusIsError = true;
                    _statusMessage = T(
                        "That event is already running.",
                        "Sự kiện này đang diễn ra.",
                        "Dieses Event läuft bereits.",
                        "该活动正在进行中。");
                    break;
                case "SeasonMismatch":
                    _statusIsError = true;
                    _statusMessage = T(
                        "Server is running Season 6 while Season 9 Only is checked.",
                        "Máy chủ đang chạy Season 6 và đang bật Chỉ Season 9.",
                        "Server läuft auf Season 6 und 'Nur Season 9' ist aktiv.",
                        "服务器处于第 6 赛季且勾选了“仅第 9 赛季”。");
                    break;
                // Every result string not matched above ends here and gets the activate-and-save
                // hint.
                default:
                    _statusIsError = true;
                    _statusMessage = T(
                        "Activate Plug-in Active + Events Enabled and Save first.",
                        "Hãy bật Plug-in Active + Bật sự kiện và Lưu trước.",
                        "Bitte zuerst Plugin aktiv + Events aktivieren und speichern.",
                        "请先勾选启用插件和启用活动并保存。");
                    break;
            }
        }
        catch (Exception ex)
        {
            // Trigger failures are not logged. They only reach the banner and a toast.
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
    }

    /// <summary>
    /// Writes the page back. It parses the text fields into the working copy, stores the
    /// configuration, then syncs the active flag. Each write is a two-step call: the first runs
    /// unconfirmed and may return a "confirmationToken", and only then is the same call repeated
    /// with confirm true and that token. The save button stays disabled while _isSaving is set, and
    /// the finally always clears it.
    /// </summary>
    private async Task SaveAsync()
    {
        var cfg = _configuration;
        // There is nothing to save before a successful load.
        if (cfg is null) return;

        _isSaving = true;
        // Clears the previous outcome, so the banner disappears until this save reports its own
        // result.
        _statusMessage = null;
        _statusIsError = false;

        try
        {
            // Splits on commas and semicolons, trims, and drops empties, so "23:00; ,22:00 " gives
            // ["23:00","22:00"]. Entries are not checked to be valid times here.
            static List<string> split(string text)
                => [.. text.Split([',', ';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)];

            // Each list is replaced whole, so deleting a time from the text removes it from the
            // schedule, and an empty field gives an empty list.
            cfg.AcheronGuardianDailyTimes = split(_acheronTimesText);
            cfg.ArcaBattleDailyTimes      = split(_arcaTimesText);

            cfg.ChaosCastleSurvivalDailyTimes = split(_ccsTimesText);
            cfg.TormentedSquareDailyTimes     = split(_tsTimesText);

            foreach (var row in _invasionRows)
            {
                // Invasion times use the same split as the event times.
                row.Entry.DailyTimes = split(row.TimesText);
                // Map text also splits on spaces. Each piece is parsed as an invariant-culture
                // short, and unparsable or out-of-range pieces are dropped without notice, so
                // "674, 675 x 70000" gives [674, 675].
                row.Entry.MapNumbers = [.. row.MapsText
                    .Split([',', ';', ' '], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(static s => short.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : (short?)null)
                    .Where(static m => m.HasValue)
                    .Select(static m => m!.Value)];
            }

            // This object serves only to produce the serialized custom configuration text. If it
            // yields null, "{}" is sent instead.
            var plugInConfiguration = new PlugInConfiguration();
            plugInConfiguration.SetConfiguration(cfg);
            var configurationJson = plugInConfiguration.CustomConfiguration ?? "{}";

            // The plug-in is addressed by its type's GUID, the same id for the configuration and
            // activation calls.
            var id = typeof(SeasonNineEventsPlugIn).GUID;
            // The first call runs with confirm false. Its response is looked up for
            // "confirmationToken", and a null result means no second step is made.
            var confirmationToken = (await PluginOperations.ReplaceFromPanelAsync(id, cfg, configurationJson, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true))
                ["confirmationToken"]?.GetValue<string>();
            if (confirmationToken is not null)
            {
                // The second call repeats the same write, confirmed with the token received above.
                await PluginOperations.ReplaceFromPanelAsync(id, cfg, configurationJson, true, confirmationToken, cancellationToken: default).ConfigureAwait(true);
            }

            (_, var storedIsActive, _) = await PlugInSettings.ReadStoredAsync<SeasonNineEventsConfiguration>(
                PersistenceContextProvider,
                typeof(SeasonNineEventsPlugIn), default).ConfigureAwait(true);

            // storedIsActive comes from a read made after the configuration write, so the
            // comparison sees the state that write left. Activation uses the same
            // unconfirmed-then-confirmed pattern.
            if (_isActive != storedIsActive)
            {
                var activeToken = (await PluginOperations.SetActiveAsync(id, _isActive, false, confirmationToken: null, cancellationToken: default).ConfigureAwait(true))["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(id, _isActive, true, activeToken, cancellationToken: default).ConfigureAwait(true);
                }
            }

            // Reached only when every awaited step finished without throwing. The banner stays in
            // success style because _statusIsError was cleared at the start.
            _statusMessage = T("Season 9 event settings saved.", "Đã lưu cấu hình sự kiện Season 9.", "Season-9-Event-Einstellungen gespeichert.", "第 9 赛季活动配置已保存。");
            ToastService.ShowSuccess(_statusMessage);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error saving Season 9 event settings.");
            _statusIsError = true;
            _statusMessage = ex.Message;
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Re-enables the save button whatever the outcome.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Builds the page by hand: the title row with help and language buttons, an optional banner,
    /// then either the loading text or the cards. Each call site uses a fixed literal sequence
    /// number so diffing can match frames between renders. Each helper opens a region at its
    /// caller's number and numbers its own frames from zero, so one helper can be called many times
    /// without clashes. Loops reuse the same numbers for every row.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        // The browser title and the h3 below show the same resource text.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, Resources.S9EventsTitle)));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-wrap align-items-center justify-content-between gap-2 mb-3");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex align-items-center gap-2");
        builder.OpenElement(7, "h3");
        builder.AddAttribute(8, "class", "mb-0");
        builder.AddContent(9, Resources.S9EventsTitle);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(10);
        builder.AddComponentParameter(11, "Text", Resources.PageHelpTextS9Events);
        // The help text is passed both as the Text parameter and as child content.
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(help => help.AddContent(13, Resources.PageHelpTextS9Events)));
        builder.CloseComponent();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "btn-group btn-group-sm");
        builder.AddAttribute(16, "role", "group");
        builder.AddAttribute(17, "aria-label", "Language");
        // Only English and Vietnamese buttons are rendered. German and Chinese are reached only
        // through the UI culture at startup.
        AddLanguageButton(builder, 18, "en", "EN", T("Show this page in English.", "Hiện trang này bằng tiếng Anh.", "Diese Seite auf Englisch anzeigen.", "以英文显示此页面。"));
        AddLanguageButton(builder, 19, "vi", "VI", T("Show this page in Vietnamese.", "Hiện trang này bằng tiếng Việt.", "Diese Seite auf Vietnamesisch anzeigen.", "以越南文显示此页面。"));
        builder.CloseElement();
        builder.CloseElement();

        // The banner appears only for non-blank messages, so clearing the message at the start of
        // a save hides it.
        if (!string.IsNullOrWhiteSpace(_statusMessage))
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "alert " + (_statusIsError ? "alert-danger" : "alert-success") + " py-2 mb-3");
            builder.AddContent(22, _statusMessage);
            builder.CloseElement();
        }

        // Returns before any card while loading or when no configuration exists, for example after
        // a failed load, so the code below can use cfg directly.
        if (_isLoading || _configuration is null)
        {
            builder.OpenElement(23, "p");
            builder.AddContent(24, T("Loading...", "Đang tải...", "Wird geladen...", "正在加载..."));
            builder.CloseElement();
            return;
        }

        // Labels reused across several cards are localized once per render.
        var cfg = _configuration;
        var startNowTitle = T("Start this event now, without waiting for its time.", "Bắt đầu sự kiện này ngay, không chờ đến giờ.", "Dieses Ereignis sofort starten, ohne auf seine Zeit zu warten.", "立即开始此活动，无需等待时间。");
        var triggerNowText = T("Trigger Now", "Chạy ngay", "Jetzt starten", "立即触发");
        var enabledText = T("Enabled", "Bật", "Aktiv", "启用");

        // Global controls
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "card mb-3");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "card-header");
        builder.AddContent(34, T("Global Controls", "Điều Khiển Chung", "Globale Steuerung", "全局控制"));
        builder.CloseElement();
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "card-body row g-3 align-items-end");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "col-md-6 d-flex flex-wrap gap-3");
        // This switch edits the page field, not the configuration. On save it is written through
        // the separate activation call.
        AddCheckBox(builder, 39, "form-check form-switch", "s9Active", T("Plug-in Active", "Kích hoạt Plug-in", "Plugin aktiv", "启用插件"), _isActive, v => _isActive = v);
        // These setters write to the working copy at once. Nothing reaches storage until Save All.
        AddCheckBox(builder, 40, "form-check form-switch", "s9Enabled", T("Events Enabled", "Bật sự kiện", "Events aktiv", "启用活动"), cfg.Enabled, v => cfg.Enabled = v);
        AddCheckBox(builder, 41, "form-check form-switch", "s9SeasonOnly", T("Season 9 Only", "Chỉ chạy ở Season 9", "Nur Season 9", "仅第 9 赛季生效"), cfg.SeasonNineOnly, v => cfg.SeasonNineOnly = v);
        builder.CloseElement();
        AddTextField(builder, 42, "col-md-4", T("Schedule Timezone", "Múi giờ lịch", "Zeitzone", "时区"), cfg.TimeZone, v => cfg.TimeZone = v);
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "col-md-2 text-end");
        builder.OpenElement(45, "button");
        builder.AddAttribute(46, "type", "button");
        builder.AddAttribute(47, "class", "btn btn-primary btn-sm");
        builder.AddAttribute(48, "title", T("Save every setting on this page.", "Lưu mọi thiết lập trên trang này.", "Alle Einstellungen dieser Seite speichern.", "保存此页面的所有设置。"));
        builder.AddAttribute(49, "disabled", _isSaving);
        // The disabled attribute above keeps a second click from starting another save while one
        // is running.
        builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddContent(51, _isSaving ? T("Saving...", "Đang lưu...", "Speichern...", "保存中...") : T("Save All", "Lưu tất cả", "Alles speichern", "保存全部"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // 1. Acheron Guardian
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "card mb-3");
        // The key given to the header button is what TriggerEventNowAsync forwards to the plug-in.
        AddEventHeader(builder, 62, T("1. Acheron Guardian (/acheron)", "1. Hộ Vệ Acheron (/acheron)", "1. Acheron Guardian (/acheron)", "1. 阿卡伦守护者 (/acheron)"), "acheron", startNowTitle, triggerNowText);
        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "card-body row g-2");
        AddCheckBox(builder, 65, "col-md-2 form-check ms-2", "acheronEn", enabledText, cfg.AcheronGuardianEnabled, v => cfg.AcheronGuardianEnabled = v);
        AddTextField(builder, 66, "col-md-3", T("Active Days", "Ngày chạy", "Aktive Tage", "开启星期"), cfg.AcheronGuardianActiveDays, v => cfg.AcheronGuardianActiveDays = v);
        // Times bind to the text field, not the list, and are parsed only in SaveAsync.
        AddTextField(builder, 67, "col-md-3", T("Daily Times (HH:mm)", "Giờ chạy (HH:mm)", "Uhrzeiten (HH:mm)", "每日时间 (HH:mm)"), _acheronTimesText, v => _acheronTimesText = v);
        // min and max become attributes of the browser's number input. Nothing on this page checks
        // them again on save.
        AddNumberField(builder, 68, "col-md-2", T("Duration (min)", "Thời lượng (phút)", "Dauer (Min.)", "时长(分钟)"), cfg.AcheronGuardianDurationMinutes, v => cfg.AcheronGuardianDurationMinutes = v, "1", "120");
        // Only a minimum is given here, so no max attribute is emitted.
        AddNumberField(builder, 69, "col-md-2", T("Reward Coins", "Thưởng Coin", "Belohnung Coins", "奖励代币"), cfg.AcheronGuardianRewardCoins, v => cfg.AcheronGuardianRewardCoins = v, "0");
        AddNumberField(builder, 70, "col-md-3", T("Reward Zen", "Thưởng Zen", "Belohnung Zen", "奖励 Zen"), cfg.AcheronGuardianRewardZen, v => cfg.AcheronGuardianRewardZen = v, "0");
        builder.CloseElement();
        builder.CloseElement();

        // 2. Arca Battle
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "card mb-3");
        AddEventHeader(builder, 82, T("2. Arca Battle & Trophy Mix (/arcabattle)", "2. Chiến Trường Arca (/arcabattle)", "2. Arca Battle (/arcabattle)", "2. 阿卡战争 (/arcabattle)"), "arca", startNowTitle, triggerNowText);
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "card-body row g-2");
        AddCheckBox(builder, 85, "col-md-2 form-check ms-2", "arcaEn", enabledText, cfg.ArcaBattleEnabled, v => cfg.ArcaBattleEnabled = v);
        AddTextField(builder, 86, "col-md-2", T("Active Days", "Ngày chạy", "Aktive Tage", "开启星期"), cfg.ArcaBattleActiveDays, v => cfg.ArcaBattleActiveDays = v);
        AddTextField(builder, 87, "col-md-2", T("Daily Times", "Giờ chạy", "Uhrzeiten", "每日时间"), _arcaTimesText, v => _arcaTimesText = v);
        AddNumberField(builder, 88, "col-md-2", T("Min Guild Members", "TV Bang tối thiểu", "Min. Gildenmitglieder", "最少战盟成员"), cfg.ArcaBattleMinGuildMembers, v => cfg.ArcaBattleMinGuildMembers = v, "1", "80");
        AddNumberField(builder, 89, "col-md-2", T("Duration (min)", "Thời lượng (phút)", "Dauer (Min.)", "时长(分钟)"), cfg.ArcaBattleDurationMinutes, v => cfg.ArcaBattleDurationMinutes = v, "1", "120");
        AddNumberField(builder, 90, "col-md-2", T("Trophy Mix +%/ea", "Tỷ lệ +%/Chiến Lợi", "Trophy-Mix +%/Stk", "战利品每件加成%"), cfg.ArcaBattleTrophyMixAddRate, v => cfg.ArcaBattleTrophyMixAddRate = v, "1", "20");
        AddNumberField(builder, 91, "col-md-2", T("Winner Coins", "Coin thắng", "Sieger-Coins", "胜者代币"), cfg.ArcaBattleWinnerCoins, v => cfg.ArcaBattleWinnerCoins = v, "0");
        AddNumberField(builder, 92, "col-md-3", T("Winner Zen", "Zen thắng", "Sieger-Zen", "胜者 Zen"), cfg.ArcaBattleWinnerZen, v => cfg.ArcaBattleWinnerZen = v, "0");
        builder.CloseElement();
        builder.CloseElement();

        // 3. Chaos Castle Survival
        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "card mb-3");
        AddEventHeader(builder, 102, T("3. Chaos Castle Survival (/ccs)", "3. Hỗn Nguyên Lâu Sinh Tồn (/ccs)", "3. Chaos Castle Survival (/ccs)", "3. 生存赤色要塞 (/ccs)"), "ccs", startNowTitle, triggerNowText);
        builder.OpenElement(103, "div");
        builder.AddAttribute(104, "class", "card-body row g-2");
        AddCheckBox(builder, 105, "col-md-2 form-check ms-2", "ccsEn", enabledText, cfg.ChaosCastleSurvivalEnabled, v => cfg.ChaosCastleSurvivalEnabled = v);
        // An empty slot field is saved as an empty list.
        AddTextField(builder, 106, "col-md-5", T("Daily Slots (HH:mm CSV)", "Khung giờ hàng ngày", "Tägliche Zeiten (CSV)", "每日场次 (CSV)"), _ccsTimesText, v => _ccsTimesText = v);
        AddNumberField(builder, 107, "col-md-2", T("Min Level", "Cấp tối thiểu", "Min. Level", "最低等级"), cfg.ChaosCastleSurvivalMinLevel, v => cfg.ChaosCastleSurvivalMinLevel = v, "1", "1000");
        AddNumberField(builder, 108, "col-md-2", T("Min Players", "Số người tối thiểu", "Min. Spieler", "最少人数"), cfg.ChaosCastleSurvivalMinPlayers, v => cfg.ChaosCastleSurvivalMinPlayers = v, "1", "100");
        AddTextField(builder, 109, "col-md-2", T("Elim Days", "Ngày vòng loại", "Elim.-Tage", "淘汰赛日期"), cfg.ChaosCastleSurvivalEliminationDays, v => cfg.ChaosCastleSurvivalEliminationDays = v);
        AddTextField(builder, 110, "col-md-2", T("Semi Days", "Ngày bán kết", "Halbfinal-Tage", "半决赛日期"), cfg.ChaosCastleSurvivalSemiFinalDays, v => cfg.ChaosCastleSurvivalSemiFinalDays = v);
        // The final day is limited in the input to 1 through 31.
        AddNumberField(builder, 111, "col-md-2", T("Final Day", "Ngày chung kết", "Finaltag", "决赛日期"), cfg.ChaosCastleSurvivalFinalDay, v => cfg.ChaosCastleSurvivalFinalDay = v, "1", "31");
        AddNumberField(builder, 112, "col-md-2", T("Winner Coins", "Coin thắng", "Sieger-Coins", "冠军代币"), cfg.ChaosCastleSurvivalWinnerCoins, v => cfg.ChaosCastleSurvivalWinnerCoins = v, "0");
        builder.CloseElement();
        builder.CloseElement();

        // 4. Tormented Square
        builder.OpenElement(120, "div");
        builder.AddAttribute(121, "class", "card mb-3");
        AddEventHeader(builder, 122, T("4. Tormented Square (/tsquare)", "4. Quảng Trường Đau Khổ (/tsquare)", "4. Tormented Square (/tsquare)", "4. 苦痛广场 (/tsquare)"), "tsquare", startNowTitle, triggerNowText);
        builder.OpenElement(123, "div");
        builder.AddAttribute(124, "class", "card-body row g-2");
        AddCheckBox(builder, 125, "col-md-2 form-check ms-2", "tsEn", enabledText, cfg.TormentedSquareEnabled, v => cfg.TormentedSquareEnabled = v);
        AddTextField(builder, 126, "col-md-4", T("Daily Times (HH:mm)", "Giờ chạy (HH:mm)", "Uhrzeiten (HH:mm)", "每日时间 (HH:mm)"), _tsTimesText, v => _tsTimesText = v);
        AddNumberField(builder, 127, "col-md-2", T("Rounds (1..15)", "Số hiệp (1..15)", "Runden (1..15)", "回合数 (1..15)"), cfg.TormentedSquareRoundsCount, v => cfg.TormentedSquareRoundsCount = v, "1", "15");
        AddNumberField(builder, 128, "col-md-2", T("Round (min)", "Phút/hiệp", "Min./Runde", "每回合分钟"), cfg.TormentedSquareRoundMinutes, v => cfg.TormentedSquareRoundMinutes = v, "1", "15");
        AddNumberField(builder, 129, "col-md-2", T("Winner Coins", "Coin thắng", "Sieger-Coins", "胜者代币"), cfg.TormentedSquareWinnerCoins, v => cfg.TormentedSquareWinnerCoins = v, "0");
        builder.CloseElement();
        builder.CloseElement();

        // 5. Invasion manager and Uruk Mountain
        builder.OpenElement(140, "div");
        builder.AddAttribute(141, "class", "card mb-3");
        // This header's button sends "uruk", so it calls the guards. Invasions are started per row
        // in the table below.
        AddEventHeader(
            builder,
            142,
            T("5. Invasion Manager (674-694, 726-729) & Uruk Mountain (673, 678-680)", "5. Trình Quản Lý Xâm Lăng & Núi Uruk (673, 678-680)", "5. Invasion Manager & Berg Uruk (673, 678-680)", "5. 入侵管理器与乌鲁克山 (673, 678-680)"),
            "uruk",
            T("Call the Uruk Mountain guards now, without waiting for their time.", "Triệu hồi hộ vệ núi Uruk ngay, không chờ đến giờ.", "Die Wachen des Uruk-Bergs sofort rufen, ohne auf ihre Zeit zu warten.", "立即召唤乌鲁克山护卫，无需等待时间。"),
            T("Spawn Uruk Guards", "Triệu hồi hộ vệ Uruk", "Uruk-Wachen rufen", "召唤乌鲁克护卫"));
        builder.OpenElement(143, "div");
        builder.AddAttribute(144, "class", "card-body");
        builder.OpenElement(145, "div");
        builder.AddAttribute(146, "class", "row g-2 mb-3");
        AddCheckBox(builder, 147, "col-md-3 form-check ms-2", "invEn", T("Invasion Manager Enabled", "Bật Trình Xâm Lăng", "Invasion Manager aktiv", "启用入侵管理器"), cfg.InvasionManagerEnabled, v => cfg.InvasionManagerEnabled = v);
        AddCheckBox(builder, 148, "col-md-3 form-check", "urukEn", T("Lord Silvester Guards (678-680)", "Hộ Vệ Silvester (678-680)", "Silvester-Wachen (678-680)", "西尔维斯特护卫 (678-680)"), cfg.UrukMountainBossGuardsEnabled, v => cfg.UrukMountainBossGuardsEnabled = v);
        AddNumberField(builder, 149, "col-md-2", T("Uruk Kill Coins", "Coin hạ Silvester", "Silvester-Coins", "击杀代币"), cfg.UrukMountainBossRewardCoins, v => cfg.UrukMountainBossRewardCoins = v, "0");
        // Only a minimum of 10 seconds is set as the input hint, with no maximum.
        AddNumberField(builder, 150, "col-md-2", T("Guard Cooldown (s)", "Hồi chiêu hộ vệ (s)", "Wachen-Cooldown (s)", "护卫冷却(秒)"), cfg.UrukMountainGuardCooldownSeconds, v => cfg.UrukMountainGuardCooldownSeconds = v, "10");
        builder.CloseElement();

        builder.OpenElement(151, "div");
        builder.AddAttribute(152, "class", "table-responsive");
        builder.OpenElement(153, "table");
        builder.AddAttribute(154, "class", "table table-sm align-middle mb-0");
        builder.OpenElement(155, "thead");
        builder.OpenElement(156, "tr");
        var headers = new[]
        {
            T("On", "Bật", "An", "启用"),
            T("Invasion", "Xâm lăng", "Invasion", "入侵名称"),
            T("Mob #", "Mã quái", "Mob-Nr.", "怪物编号"),
            T("Count", "Số lượng", "Anzahl", "数量"),
            T("Maps", "Bản đồ", "Karten", "地图"),
            T("Daily Times", "Khung giờ", "Uhrzeiten", "每日时间"),
        };
        // All header cells share sequence numbers 157 and 158. Each iteration emits the same frame
        // shape, so the diff matches them by position.
        foreach (var header in headers)
        {
            builder.OpenElement(157, "th");
            builder.AddContent(158, header);
            builder.CloseElement();
        }

        // An empty header cell sits above the per-row Run buttons.
        builder.OpenElement(159, "th");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        var runTitle = T("Start this invasion now, without waiting for its time.", "Bắt đầu cuộc xâm lăng này ngay, không chờ đến giờ.", "Diese Invasion sofort starten, ohne auf ihre Zeit zu warten.", "立即开始此入侵，无需等待时间。");
        var runText = T("Run", "Chạy", "Start", "运行");
        builder.OpenElement(160, "tbody");
        // Rows render in list order without keys, so the diff matches rows by position.
        foreach (var row in _invasionRows)
        {
            builder.OpenElement(161, "tr");

            builder.OpenElement(162, "td");
            builder.OpenElement(163, "input");
            builder.AddAttribute(164, "class", "form-check-input");
            builder.AddAttribute(165, "type", "checkbox");
            // The checkbox binds straight to the entry's Enabled flag, so toggling it needs no
            // parsing on save.
            builder.AddAttribute(166, "checked", BindConverter.FormatValue(row.Entry.Enabled));
            builder.AddAttribute(167, "onchange", EventCallback.Factory.CreateBinder(this, v => row.Entry.Enabled = v, row.Entry.Enabled));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(168, "td");
            // The Vietnamese name shows only for "vi", and every other language shows the English
            // name.
            builder.AddContent(169, _lang == "vi" ? row.Entry.NameVi : row.Entry.NameEn);
            builder.CloseElement();

            // Monster number and count bind to the entry directly, while maps and times edit the
            // row's text until save.
            AddTableNumberInput(builder, 170, "width:80px", row.Entry.MonsterNumber, v => row.Entry.MonsterNumber = v);
            AddTableNumberInput(builder, 171, "width:75px", row.Entry.MobCount, v => row.Entry.MobCount = v);
            AddTableTextInput(builder, 172, row.MapsText, v => row.MapsText = v);
            AddTableTextInput(builder, 173, row.TimesText, v => row.TimesText = v);

            builder.OpenElement(174, "td");
            builder.OpenElement(175, "button");
            builder.AddAttribute(176, "type", "button");
            builder.AddAttribute(177, "class", "btn btn-xs btn-outline-secondary");
            builder.AddAttribute(178, "title", runTitle);
            // The lambda captures the foreach variable, which is fresh on each iteration, so each
            // button sends its own entry's id.
            builder.AddAttribute(179, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TriggerEventNowAsync("invasion:" + row.Entry.Id)));
            builder.AddContent(180, runText);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Emits one language button inside a region at the given sequence, shown as primary when it
    /// matches the current language. The click only sets the language, and the event callback then
    /// rerenders.
    /// </summary>
    private void AddLanguageButton(RenderTreeBuilder builder, int sequence, string lang, string text, string title)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn " + (_lang == lang ? "btn-primary" : "btn-outline-secondary"));
        builder.AddAttribute(3, "title", title);
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetLanguage(lang)));
        builder.AddContent(5, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a card header with the title and a trigger button. The lambda captures eventKey, so
    /// each card's button starts its own event.
    /// </summary>
    private void AddEventHeader(RenderTreeBuilder builder, int sequence, string title, string eventKey, string buttonTitle, string buttonText)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card-header d-flex justify-content-between align-items-center");
        builder.OpenElement(2, "span");
        builder.AddContent(3, title);
        builder.CloseElement();
        builder.OpenElement(4, "button");
        builder.AddAttribute(5, "type", "button");
        builder.AddAttribute(6, "class", "btn btn-sm btn-outline-warning");
        builder.AddAttribute(7, "title", buttonTitle);
        builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TriggerEventNowAsync(eventKey)));
        builder.AddContent(9, buttonText);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a checkbox or switch bound through Blazor's binder: checked is formatted from value,
    /// and onchange converts back and calls the setter. SetUpdatesAttributeName tells the renderer
    /// that the browser changes checked itself. The id ties the label to the input, so each id must
    /// be unique on the page.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, string wrapperClass, string id, string label, bool value, Action<bool> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", wrapperClass);
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "class", "form-check-input");
        builder.AddAttribute(5, "type", "checkbox");
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(8, "label");
        builder.AddAttribute(9, "class", "form-check-label");
        builder.AddAttribute(10, "for", id);
        builder.AddContent(11, label);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a labeled text input bound on change rather than per keystroke, so the setter runs
    /// only when the user commits the value, such as on leaving the field.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, string columnClass, string label, string value, Action<string> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "type", "text");
        builder.AddAttribute(7, "class", "form-control form-control-sm");
        builder.AddAttribute(8, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a generic labeled number input. Formatting and parsing both use the invariant
    /// culture, so values round-trip in the dot-decimal form that number inputs use, whatever the
    /// server culture.
    /// </summary>
    private void AddNumberField<TValue>(RenderTreeBuilder builder, int sequence, string columnClass, string label, TValue value, Action<TValue> setter, string min, string? max = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "type", "number");
        builder.AddAttribute(7, "class", "form-control form-control-sm");
        builder.AddAttribute(8, "min", min);
        // When no maximum is given, the max attribute is left out entirely.
        if (max is not null)
        {
            builder.AddAttribute(9, "max", max);
        }

        builder.AddAttribute(10, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Table-cell variant of the number field, with an inline width instead of a label and the same
    /// invariant-culture binding.
    /// </summary>
    private void AddTableNumberInput<TValue>(RenderTreeBuilder builder, int sequence, string style, TValue value, Action<TValue> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "type", "number");
        builder.AddAttribute(3, "class", "form-control form-control-sm");
        builder.AddAttribute(4, "style", style);
        builder.AddAttribute(5, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Table-cell text input for row text that SaveAsync parses later.
    /// </summary>
    private void AddTableTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setter)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "input");
        builder.AddAttribute(2, "type", "text");
        builder.AddAttribute(3, "class", "form-control form-control-sm");
        builder.AddAttribute(4, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, setter, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Pairs an invasion entry with editable text for its map numbers and daily times. The entry is
    /// held by reference, so direct edits reach the configuration, while the two text properties
    /// are parsed back only in SaveAsync.
    /// </summary>
    private sealed class InvasionRowEditor
    {
        public InvasionRowEditor(S9InvasionScheduleEntry entry)
        {
            Entry         = entry;
            // Maps [674, 675] become "674, 675", which the save parser turns back into the same
            // list.
            MapsText      = string.Join(", ", entry.MapNumbers);
            TimesText     = string.Join(", ", entry.DailyTimes);
        }

        public S9InvasionScheduleEntry Entry { get; }
        public string                  MapsText     { get; set; }
        public string                  TimesText    { get; set; }
    }
}
