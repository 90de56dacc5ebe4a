/*
 * Lets an administrator edit the season plan plug-in's stages and settings, see which stages are
 * unlocked, and lock or unlock stages by hand. LoadAsync reads the stored configuration and active
 * flag, keeps a JSON copy of the configuration in _configuration, wraps each stage in a StageRow
 * and reads unlock times from the store named by the configuration's FileName. BuildRenderTree
 * binds the inputs straight into that copy and into the rows; each row's date and gate text is
 * parsed back into its stage only when SaveAsync runs. SaveAsync writes the configuration, and the
 * active flag when it changed, through request-then-confirm operations and then reloads.
 * ToggleUnlockAsync writes to the store at once and also reloads, which replaces any unsaved edits
 * on the page.
 */
#nullable disable
namespace RENVOLOR.Web.AdminPanel.Pages;
using RENVOLOR.GameLogic.PlugIns.SeasonPlan;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.PlugIns;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
/// <summary>Admin UI for the Season Plan progression timeline.</summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/season-plan")]
public class SeasonPlan : ComponentBase
{
    /// <summary>
    /// Resolved once, when the type is first used, from the host's time-zone setting; every unlock
    /// badge uses it, so a later change to that setting is not picked up by this field.
    /// </summary>
    private static readonly TimeZoneInfo SydneyZone = ResolveSydneyZone();
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;
    /// <summary>
    /// Each write here takes two calls: one without confirmation that may return a token, then one
    /// that confirms with that token.
    /// </summary>
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    [Inject] private ILogger<SeasonPlan> Logger { get; set; } = null!;

    /// <summary>
    /// Starts true so the first render, before LoadAsync finishes, shows only the loading text;
    /// LoadAsync sets it again on every reload.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Page copy of the plug-in's active flag; the switch changes only this field, and SaveAsync
    /// compares it with the stored flag to decide whether to call SetActiveAsync.
    /// </summary>
    private bool _isActive;
    /// <summary>
    /// True while SaveAsync writes; the Save button is disabled for that time, so it can't be
    /// clicked again until the save ends.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// JSON copy of the stored configuration that switches and setting fields write into; it stays
    /// null if the first load fails, which shows a warning and makes the toggle and save methods
    /// return at once.
    /// </summary>
    private SeasonPlanConfiguration _configuration;
    /// <summary>
    /// Editable wrappers for the stages in display order; SaveAsync rebuilds Stages from them, so
    /// adding or removing a row changes the stored plan only after Save.
    /// </summary>
    private readonly List<StageRow> _rows = new();
    /// <summary>
    /// Maps stage id to the UTC time it was unlocked; the case-insensitive comparer lets a row
    /// whose id differs only in case still show as unlocked.
    /// </summary>
    private Dictionary<string, System.DateTime> _unlocked = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The first load runs here; afterwards LoadAsync runs again only after a toggle or a save.
    /// </summary>
    protected override Task OnInitializedAsync() => LoadAsync();

    /// <summary>
    /// Picks the Vietnamese text when the UI culture's language is Vietnamese and English
    /// otherwise: vi-VN gives vi, while en-US or fr-FR give en. Callers build both strings, so each
    /// call evaluates both arguments.
    /// </summary>
    private static string L(string en, string vi) =>
        !CultureInfo.CurrentUICulture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? en : vi;

    // Renders a UTC timestamp in the server's configured time zone.
    private static string SydneyTime(System.DateTime utc) =>
        TimeZoneInfo.ConvertTimeFromUtc(System.DateTime.SpecifyKind(utc, DateTimeKind.Utc), SydneyZone).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

    /// <summary>
    /// The badges follow whatever zone the host settings report.
    /// </summary>
    private static TimeZoneInfo ResolveSydneyZone() => HostSettings.CurrentTimeZone();

    /// <summary>
    /// Ids and names start from the current row count and move up past any number whose id an
    /// existing row already uses.
    /// </summary>
    private void AddStage()
    {
        // Example: with rows stage-1 and stage-3, n starts at 3; stage-3 is taken, with case
        // ignored, so the loop stops at 4 and the new row becomes stage-4, named Stage 4.
        int n = _rows.Count + 1;
        while (_rows.Any(r => string.Equals(r.Stage.Id, $"stage-{n}", StringComparison.OrdinalIgnoreCase))) { n++; }
        // The new row exists only on the page until SaveAsync writes it.
        _rows.Add(new StageRow(new SeasonStageDefinition { Id = $"stage-{n}", NameEn = $"Stage {n}", NameVi = $"Giai đoạn {n}" }));
    }

    private async Task LoadAsync()
    {
        _isLoading = true;
        try
        {
            (bool, bool, SeasonPlanConfiguration) stored = await Web.AdminPanel.API.PlugInSettings
                .ReadStoredAsync<SeasonPlanConfiguration>(PersistenceContextProvider, typeof(SeasonPlanPlugIn), default);
            // The second tuple item is the stored active flag; the first item is not used here.
            _isActive = stored.Item2;
            // With no stored configuration, a new default instance is used, so the page can still
            // be edited and saved.
            SeasonPlanConfiguration config = stored.Item3 ?? new SeasonPlanConfiguration();
            // Serializing and then deserializing builds a separate object graph, so the edits
            // bound to _configuration and its stages don't change the instance returned by the
            // read.
            config = JsonSerializer.Deserialize<SeasonPlanConfiguration>(JsonSerializer.Serialize(config)) ?? new SeasonPlanConfiguration();
            _configuration = config;
            // Rows are rebuilt from scratch, so any unsaved row edits are dropped here.
            _rows.Clear();
            _rows.AddRange(config.Stages.Select(s => new StageRow(s)));

            // Unlock state lives in its own store, found by the configuration's FileName (the
            // State key field), not in the plug-in configuration.
            SeasonPlanStore store = SeasonPlanStore.Open(config.FileName);
            // The dictionary is copied inside Read with a case-insensitive comparer, so the page
            // keeps its own snapshot of the unlock times.
            _unlocked = store.Read(d => new Dictionary<string, System.DateTime>(d.UnlockedStages, StringComparer.OrdinalIgnoreCase));
        }
        catch (Exception ex)
        {
            // A failure is logged and shown as a toast, and finally still ends the loading state.
            // If the failure comes after _configuration is set, the rows are fresh but _unlocked
            // keeps its earlier contents.
            Logger.LogError(ex, "Error loading Season Plan.");
            ToastService.ShowError(ex.Message);
        }
        finally { _isLoading = false; }
    }

    private async Task ToggleUnlockAsync(string stageId, bool unlock)
    {
        // Uses the configuration as edited on the page, so an unsaved change to the state key
        // decides which store is written.
        SeasonPlanConfiguration cfg = _configuration;
        if (cfg is null) { return; }
        SeasonPlanStore store = SeasonPlanStore.Open(cfg.FileName);
        // A new engine over the opened store applies the change, stamped with the current UTC
        // time.
        SeasonPlanEngine engine = new(cfg, store, true);
        engine.SetStageUnlocked(stageId, unlock, System.DateTime.UtcNow);
        ToastService.ShowSuccess(unlock ? L("Stage unlocked.", "Đã mở khóa giai đoạn.") : L("Stage locked.", "Đã khóa giai đoạn."));
        // The reload rebuilds the rows from the stored configuration, so unsaved edits on the page
        // are lost after a lock or unlock.
        await LoadAsync();
    }

    private async Task SaveAsync()
    {
        // Returns without writing when the first load failed.
        SeasonPlanConfiguration cfg = _configuration;
        if (cfg is null) { return; }
        // Apply parses each row's date and gate text into its stage before the stage is kept, and
        // rows with a blank or whitespace id are dropped. This changes _configuration before any
        // write, so the page copy keeps the new stage list even if saving fails.
        cfg.Stages = _rows.Select(r => { r.Apply(); return r.Stage; }).Where(s => !string.IsNullOrWhiteSpace(s.Id)).ToList();

        // Set only after the stages are rebuilt; finally clears it on success and on failure.
        _isSaving = true;
        try
        {
            // PlugInConfiguration turns the configuration into its custom JSON text; when
            // CustomConfiguration is null, an empty JSON object is sent.
            PlugInConfiguration pluginConfiguration = new();
            pluginConfiguration.SetConfiguration(cfg);
            string customJson = pluginConfiguration.CustomConfiguration ?? "{}";
            // The plug-in type's GUID identifies the plug-in to the write operations.
            System.Guid id = typeof(SeasonPlanPlugIn).GUID;
            // Two-step write: request a confirmation token, then confirm with it.
            string token = (await PluginOperations.ReplaceFromPanelAsync(id, cfg, customJson, false, confirmationToken: null, cancellationToken: default))["confirmationToken"]?.GetValue<string>();
            // When the first call returns no token, no confirming call is made.
            if (token is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(id, cfg, customJson, true, token, cancellationToken: default);
            }
            (bool, bool, SeasonPlanConfiguration) stored = await Web.AdminPanel.API.PlugInSettings.ReadStoredAsync<SeasonPlanConfiguration>(PersistenceContextProvider, typeof(SeasonPlanPlugIn), default);
            // Re-reads the stored flag after the configuration write and changes activation only
            // when the page switch differs from it, using the same request-then-confirm pattern.
            if (stored.Item2 != _isActive)
            {
                string activeToken = (await PluginOperations.SetActiveAsync(id, _isActive, false, confirmationToken: null, cancellationToken: default))["confirmationToken"]?.GetValue<string>();
                if (activeToken is not null)
                {
                    await PluginOperations.SetActiveAsync(id, _isActive, true, activeToken, cancellationToken: default);
                }
            }
            ToastService.ShowSuccess(L("Saved Season Plan.", "Đã lưu Lộ trình mùa giải."));
            // The reload replaces rows and configuration with what is now stored, which also
            // reformats the date and gate text into their normalized form.
            await LoadAsync();
        }
        catch (AdminOperationException ex) { ToastService.ShowError(ex.Message); }
        catch (Exception ex)
        {
            // AdminOperationException messages are only shown to the user, while any other
            // exception is also logged.
            Logger.LogError(ex, "Error saving Season Plan.");
            ToastService.ShowError(ex.Message);
        }
        finally { _isSaving = false; }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed per source position so Blazor can diff renders. The helper
        // methods wrap their output in regions, so their own numbering from zero doesn't clash
        // with these numbers.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, L("Season plan", "Lộ trình mùa giải"));
        }));
        builder.CloseComponent();

        builder.OpenComponent<Breadcrumb>(4);
        builder.AddComponentParameter(5, "IsFirstFromRoot", true);
        builder.AddComponentParameter(6, "Caption", L("Season plan", "Lộ trình mùa giải"));
        builder.CloseComponent();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(9, "h1");
        builder.AddAttribute(10, "class", "mb-0");
        builder.AddContent(11, L("Season plan", "Lộ trình mùa giải"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextSeasonPlan);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(15, "ul");
            help.AddAttribute(16, "class", "mb-0 mt-1");
            help.OpenElement(17, "li");
            help.AddContent(18, L("Feature is OFF by default. Enable to lock chaos mixes, Harmony, and Master XP until their stage opens.", "Mặc định TẮT. Khi bật, các tính năng ép đồ, Đá Tạo Hóa và cấp Master sẽ tạm khóa cho tới khi giai đoạn mở."));
            help.CloseElement();
            help.OpenElement(19, "li");
            help.AddContent(20, L("Each stage unlocks when its UTC/Sydney scheduled date arrives, its required World Boss is defeated, or N players reach the target level.", "Mỗi giai đoạn tự mở khi đến ngày hẹn (Sydney), hạ đủ Boss thế giới, hoặc có đủ N người chơi đạt cấp."));
            help.CloseElement();
            help.OpenElement(21, "li");
            help.AddContent(22, L("Players see the timeline in-game via F8 and on home.html#season-plan.", "Người chơi xem lộ trình trong game qua phím F8 và trên trang chủ."));
            help.CloseElement();
            help.CloseElement();
        }));
        builder.CloseComponent();

        // While loading, the title, breadcrumb, heading and help are still rendered above the
        // loading text.
        if (_isLoading)
        {
            builder.OpenElement(23, "p");
            builder.AddContent(24, Resources.Loading);
            builder.CloseElement();
            return;
        }

        SeasonPlanConfiguration c = _configuration;
        // Reached when the first load failed before a configuration was stored.
        if (c is null)
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "alert alert-warning");
            builder.AddAttribute(27, "role", "status");
            builder.AddContent(28, L("Season plan configuration unavailable.", "Không tải được cấu hình lộ trình mùa giải."));
            builder.CloseElement();
            return;
        }

        builder.OpenElement(29, "section");
        builder.AddAttribute(30, "class", "card mb-3");
        builder.AddAttribute(31, "id", "sp-settings");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "card-body");

        // The Enable switch writes to _isActive, which reaches the plug-in only on Save; the
        // announce switch writes into the configuration copy.
        AddSwitch(builder, 34, "sp-active", "form-check form-switch mb-2", L("Enable Season Plan", "Bật Lộ trình mùa giải"), _isActive, value => _isActive = value);
        AddSwitch(builder, 35, "sp-announce", "form-check form-switch mb-3", L("Announce stage unlocks in-game", "Thông báo trong game khi mở giai đoạn mới"), c.AnnounceInGame, value => c.AnnounceInGame = value);

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "row g-2 mb-3");
        // Time zone and state key are free text written into the configuration; a new state key
        // also changes which store ToggleUnlockAsync and later loads use.
        AddSettingField(builder, 38, "col-sm-3", "sp-tz", L("Time zone", "Múi giờ"), c.TimeZone, value => c.TimeZone = value);
        AddSettingField(builder, 39, "col-sm-4", "sp-file", L("State key", "Khóa lưu trữ"), c.FileName, value => c.FileName = value);
        builder.CloseElement();

        builder.OpenElement(40, "h2");
        builder.AddAttribute(41, "class", "h5");
        builder.AddContent(42, L("Progression stages", "Các giai đoạn mùa giải"));
        builder.CloseElement();

        // Each iteration gets its own row and st variables, so the click and change handlers
        // capture the stage they were rendered for.
        foreach (StageRow row in _rows)
        {
            SeasonStageDefinition st = row.Stage;
            // Status is looked up by the row's current id, so editing the ID field changes which
            // entry is found on the next render.
            bool isUnlocked = _unlocked.TryGetValue(st.Id, out System.DateTime unlockedAt);

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "border rounded p-3 mb-2 " + (isUnlocked ? "border-success" : "border-secondary"));

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "d-flex justify-content-between align-items-center mb-2");
            builder.OpenElement(47, "strong");
            builder.AddContent(48, st.NameEn);
            builder.CloseElement();
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "d-flex align-items-center gap-2");
            if (isUnlocked)
            {
                builder.OpenElement(51, "span");
                builder.AddAttribute(52, "class", "badge bg-success");
                // The stored UTC time is shown in the host's zone.
                builder.AddContent(53, L("Unlocked " + SydneyTime(unlockedAt), "Đã mở " + SydneyTime(unlockedAt)));
                builder.CloseElement();
                builder.OpenElement(54, "button");
                builder.AddAttribute(55, "type", "button");
                builder.AddAttribute(56, "class", "btn btn-sm btn-outline-warning");
                // Locking passes false, with the stage id as currently edited on the page.
                builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleUnlockAsync(st.Id, false)));
                builder.AddAttribute(58, "title", Resources.PageHelpHintAction);
                builder.AddContent(59, L("Lock", "Khóa lại"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(60, "span");
                builder.AddAttribute(61, "class", "badge bg-secondary");
                builder.AddContent(62, L("Locked", "Đang khóa"));
                builder.CloseElement();
                builder.OpenElement(63, "button");
                builder.AddAttribute(64, "type", "button");
                builder.AddAttribute(65, "class", "btn btn-sm btn-outline-success");
                builder.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleUnlockAsync(st.Id, true)));
                builder.AddAttribute(67, "title", Resources.PageHelpHintAction);
                builder.AddContent(68, L("Unlock now", "Mở ngay"));
                builder.CloseElement();
            }
            builder.OpenElement(69, "button");
            builder.AddAttribute(70, "type", "button");
            builder.AddAttribute(71, "class", "btn btn-sm btn-outline-danger");
            // Removes the row from the page only; the stage leaves the stored plan at the next
            // Save, and its entry in the unlock store isn't touched here.
            builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _rows.Remove(row); }));
            builder.AddAttribute(73, "title", Resources.PageHelpHintDelete);
            builder.AddMarkupContent(74, "×");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "row g-2 mb-2");
            // Id and names bind straight to the stage, while the date and gates bind to the row's
            // text and reach the stage only through Apply.
            AddStageTextField(builder, 77, "col-sm-2", "ID", st.Id, value => st.Id = value);
            AddStageTextField(builder, 78, "col-sm-3", L("Name (EN)", "Tên (EN)"), st.NameEn, value => st.NameEn = value);
            AddStageTextField(builder, 79, "col-sm-3", L("Name (VI)", "Tên (VI)"), st.NameVi, value => st.NameVi = value);
            // Entered as UTC text; on save, a blank or unparsable value clears the scheduled date.
            AddStageTextField(builder, 80, "col-sm-2", L("Unlock date (UTC yyyy-MM-dd HH:mm)", "Ngày mở (UTC)"), row.DateText, value => row.DateText = value);
            // The 15 becomes the input's max attribute, a browser-side limit; the bound value
            // itself isn't clamped here.
            AddStageNumberField(builder, 81, L("Max box level", "Cấp hộp tối đa"), st.MaxBoxLevel, value => st.MaxBoxLevel = value, 15);
            builder.CloseElement();

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "row g-2 mb-2");
            AddStageTextField(builder, 84, "col-sm-3", L("Required boss ID", "ID Boss yêu cầu"), st.RequiredBossId, value => st.RequiredBossId = value);
            AddStageNumberField(builder, 85, L("Boss kills", "Số lần hạ Boss"), st.RequiredBossKills, value => st.RequiredBossKills = value);
            AddStageNumberField(builder, 86, L("Target level", "Mốc cấp độ"), st.RequiredPlayerLevel, value => st.RequiredPlayerLevel = value);
            AddStageNumberField(builder, 87, L("Players at level", "Số người đạt cấp"), st.RequiredPlayersCount, value => st.RequiredPlayersCount = value);
            // Gate names may be separated by commas, semicolons or spaces.
            AddStageTextField(builder, 88, "col-sm-3", L("Feature gates (comma-sep)", "Tính năng mở"), row.GatesText, value => row.GatesText = value);
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "d-flex gap-2 mt-2");
        builder.OpenElement(91, "button");
        builder.AddAttribute(92, "type", "button");
        builder.AddAttribute(93, "class", "btn btn-outline-secondary btn-sm");
        builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddStage));
        builder.AddAttribute(95, "title", Resources.PageHelpHintAdd);
        builder.AddContent(96, L("+ Add stage", "+ Thêm giai đoạn"));
        builder.CloseElement();
        builder.OpenElement(97, "button");
        builder.AddAttribute(98, "type", "button");
        builder.AddAttribute(99, "class", "btn btn-primary");
        builder.AddAttribute(100, "id", "sp-save");
        // Disabled while SaveAsync runs.
        builder.AddAttribute(101, "disabled", _isSaving);
        builder.AddAttribute(102, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddAttribute(103, "title", Resources.PageHelpHintSave);
        builder.AddContent(104, Resources.Save);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders a labelled checkbox. CreateBinder turns the change event into a bool and calls
    /// setValue, and SetUpdatesAttributeName marks checked as the attribute that this event
    /// updates, so the renderer keeps the DOM in step with the bound value.
    /// </summary>
    private void AddSwitch(RenderTreeBuilder builder, int sequence, string id, string wrapperClass, string label, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", wrapperClass);
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "class", "form-check-input");
        builder.AddAttribute(4, "type", "checkbox");
        builder.AddAttribute(5, "id", id);
        builder.AddAttribute(6, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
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
    /// Same binding pattern for a text input whose label is linked through the id; the value is
    /// written on change, which fires when the field loses focus, not on each keystroke.
    /// </summary>
    private void AddSettingField(RenderTreeBuilder builder, int sequence, string columnClass, string id, string label, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "for", id);
        builder.AddContent(5, label);
        builder.CloseElement();
        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "class", "form-control");
        builder.AddAttribute(8, "id", id);
        builder.AddAttribute(9, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Like AddSettingField but with no id, so the label isn't linked to the input; it renders once
    /// per stage field, many times per render.
    /// </summary>
    private void AddStageTextField(RenderTreeBuilder builder, int sequence, string columnClass, string label, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label small");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "class", "form-control form-control-sm");
        builder.AddAttribute(7, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The invariant culture formats and parses the value, matching the plain digits HTML number
    /// inputs use. Min is always 0, and max is added only when given, leaving sequence 9 unused
    /// otherwise.
    /// </summary>
    private void AddStageNumberField(RenderTreeBuilder builder, int sequence, string label, int value, Action<int> setValue, int? max = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-sm-2");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label small");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "class", "form-control form-control-sm");
        builder.AddAttribute(7, "type", "number");
        builder.AddAttribute(8, "min", "0");
        if (max.HasValue)
        {
            builder.AddAttribute(9, "max", max.Value.ToString(CultureInfo.InvariantCulture));
        }
        builder.AddAttribute(10, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Holds a stage plus editable text for its date and gates; Apply alone writes that text back,
    /// so the stage's UnlockAtUtc and Unlocks stay as loaded until a save.
    /// </summary>
    private sealed class StageRow
    {
        public StageRow(SeasonStageDefinition stage)
        {
            Stage = stage;
            // Uses the same pattern that Apply tries first, so an unchanged field round-trips to
            // the same minute; a stage with no schedule shows an empty field.
            DateText = stage.UnlockAtUtc?.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) ?? string.Empty;
            // Gates show as their enum names, which Apply parses back.
            GatesText = string.Join(", ", stage.Unlocks.Select(g => g.ToString()));
        }

        public SeasonStageDefinition Stage { get; }
        public string DateText { get; set; }
        public string GatesText { get; set; }

        public void Apply()
        {
            SeasonStageDefinition s = Stage;
            // Accepts the full pattern or a date alone, which means midnight. AssumeUniversal with
            // AdjustToUniversal keeps the digits as typed and marks the result as UTC. Null, blank
            // or unmatched text gives null, which removes the schedule.
            s.UnlockAtUtc = DateTime.TryParseExact(DateText?.Trim(), new[] { "yyyy-MM-dd HH:mm", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out System.DateTime d) ? d : null;
            // Pieces are trimmed and empty ones dropped, then each is parsed as a gate name with
            // case ignored. Unknown names are dropped without notice, numeric text also parses as
            // an enum value, and Distinct keeps one of each gate in the order first seen, so a
            // gate typed twice in different case is stored once.
            s.Unlocks = (GatesText ?? string.Empty).Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(g => Enum.TryParse(g, true, out SeasonFeatureGate gate) ? (SeasonFeatureGate?)gate : null).OfType<SeasonFeatureGate>().Distinct().ToList();
        }
    }
}
