/*
 * Hand-built Blazor admin page that edits four gameplay plugin configurations: map rules,
 * scheduled bonus events, combat limits and monster AI. On initialization LoadAsync reads each
 * plugin's stored configuration and active flag and deep-clones the configurations into page
 * fields. The render methods then bind table rows, checkboxes and number inputs directly to those
 * clones, so edits stay in memory until that card is saved. Each card's Save button sends one
 * configuration through SavePlugInAsync. That method replaces the stored configuration, sets the
 * plugin's active flag to match the card's Enabled checkbox, and then reloads all four cards. The
 * shared _isSaving flag is passed to every Save button, and _isLoading hides the cards until a
 * load finishes.
 */
using System.Globalization;
using System.Text.Json;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Server administration page for the gameplay rule plugins: per-map rules,
/// scheduled bonus events, combat damage limits and monster AI. Each panel
/// persists its own plugin, so one system can be enabled, disabled, or retuned
/// without touching the others. Bonus event start times are given in
/// Australia/Sydney local time.
/// </summary>
[Authorize]
[Authorize("RENVOLOR.Administrator")]
[Route("/gameplay-rules")]
public class GameplayRules : ComponentBase
{
    /// <summary>
    /// Working copies edited by the cards. LoadAsync replaces them with fresh clones after
    /// initialization and after every successful save, so the inputs never write into the object
    /// PlugInSettings returned.
    /// </summary>
    private MapRulesConfiguration _mapConfig = new();
    private BonusEventsConfiguration _bonusConfig = new();
    private CombatLimitsConfiguration _combatConfig = new();
    private MonsterAiConfiguration _monsterAiConfig = new();
    /// <summary>
    /// Active flag for the monster AI plugin, kept apart from its configuration. Unlike the other
    /// three cards, its Enabled checkbox binds here. It starts true, and LoadAsync also sets it
    /// true when no stored row exists.
    /// </summary>
    private bool _monsterAiActive = true;
    /// <summary>
    /// Passed as the disabled state to every Save button. It stays set for the whole of
    /// SavePlugInAsync, including the reload at its end.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Starts true so that a render happening before OnInitializedAsync completes shows only the
    /// loading text, not cards bound to default configurations.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Used by PlugInSettings.ReadStoredAsync, both on load and when checking the stored active
    /// flag after a save.
    /// </summary>
    [Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    /// <summary>
    /// Performs the writes. Each of its calls may answer with a confirmationToken, which
    /// SavePlugInAsync echoes back in a second, confirmed call.
    /// </summary>
    [Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;

    [Inject] private IToastService ToastService { get; set; } = default!;

    [Inject] private ILogger<GameplayRules> Logger { get; set; } = default!;

    /// <inheritdoc />
    protected override Task OnInitializedAsync() => LoadAsync();

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Chosen once per render from the current UI culture, then reused for the browser title,
        // the breadcrumb caption and the heading.
        var pageTitle = L("Gameplay rules & happy hours", "Luật bản đồ, Giờ vàng & Giới hạn chiến đấu");

        // Sequence numbers in this method are fixed literals so the diff can match frames between
        // renders. The four cards take 21 to 24, and each opens its own region, which restarts
        // numbering inside the card.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "RENVOLOR: ");
            title.AddContent(3, pageTitle);
        }));
        builder.CloseComponent();

        builder.OpenComponent<Breadcrumb>(4);
        builder.AddComponentParameter(5, "IsFirstFromRoot", true);
        builder.AddComponentParameter(6, "Caption", pageTitle);
        builder.CloseComponent();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex align-items-center gap-2 mb-2");
        builder.OpenElement(9, "h1");
        builder.AddAttribute(10, "class", "mb-0");
        builder.AddContent(11, pageTitle);
        builder.CloseElement();
        builder.CloseElement();

        // The help panel renders before the loading check, so its text and bullet hints are
        // visible even while settings are still being read.
        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextGameplayRules);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(help =>
        {
            help.OpenElement(15, "ul");
            help.AddAttribute(16, "class", "mb-0 mt-1");
            // All three hints share sequence numbers 17 and 18. Reuse inside the loop is harmless
            // because the list is always the same three items in the same order.
            foreach (var hint in new[]
            {
                L("Each feature is OFF by default until you check Enabled and click its Save button.", "Mỗi tính năng mặc định TẮT cho tới khi bạn tick Bật và nhấn Lưu."),
                L("Bonus event start times use Sydney local time (Australia/Sydney) and combine cleanly with per-map EXP and drop modifiers.", "Thời gian Giờ vàng tính theo giờ địa phương Sydney và tự động cộng dồn với thưởng EXP / Rớt đồ của từng bản đồ."),
                L("Set Max Damage Per Hit to 0 for unlimited damage, or configure a cap plus PvP and Valley of Loren (Castle Siege) reductions.", "Đặt Sát thương tối đa = 0 để không giới hạn, hoặc thiết lập trần sát thương cùng % giảm PvP / Công Thành."),
            })
            {
                help.OpenElement(17, "li");
                help.AddContent(18, hint);
                help.CloseElement();
            }

            help.CloseElement();
        }));
        builder.CloseComponent();

        // While loading, rendering stops after the help panel. No card method runs, so no input is
        // bound to a configuration that is about to be replaced.
        if (_isLoading)
        {
            builder.OpenElement(19, "p");
            builder.AddContent(20, Resources.Loading);
            builder.CloseElement();
            return;
        }

        RenderMapRules(builder, 21);
        RenderBonusEvents(builder, 22);
        RenderCombatLimits(builder, 23);
        RenderMonsterAi(builder, 24);
    }

    /// <summary>
    /// Picks a string by the two-letter ISO code of the current UI culture. Any Vietnamese culture,
    /// such as vi-VN, gives "vi" and returns the second argument; every other culture returns the
    /// first.
    /// </summary>
    private static string L(string en, string vi) =>
        System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
            .Equals("vi", StringComparison.OrdinalIgnoreCase)
            ? vi
            : en;

    /// <summary>Formats a persisted UTC timestamp as Sydney local time.</summary>
    /// <param name="utc">The point in time, expressed in UTC.</param>
    /// <returns>A "yyyy-MM-dd HH:mm" Sydney-local string.</returns>
    private static string SydneyTime(DateTime utc)
        => HostSettings.ConvertFromUtc(utc).ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Deep-clones a configuration object so unsaved edits never touch the stored copy.</summary>
    /// <typeparam name="T">The configuration type.</typeparam>
    /// <param name="value">The value to clone.</param>
    /// <returns>An independent clone, or a fresh default instance.</returns>
    private static T CloneConfig<T>(T value) where T : new()
        => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value)) ?? new T();

    /// <summary>
    /// All four stored settings are read before any working copy is replaced, so a failed read
    /// leaves every card showing its previous values. Each read yields whether a stored row exists,
    /// whether the plugin is active, and the saved configuration, which may be null.
    /// </summary>
    private async Task LoadAsync()
    {
        // Set again here because LoadAsync also runs at the end of every successful save. The
        // finally block clears it on every path.
        _isLoading = true;
        try
        {
            // ConfigureAwait(true) keeps continuations on the component's synchronization context,
            // where Blazor expects fields used by rendering to be changed.
            var (mapExists, mapActive, mapSaved) = await PlugInSettings
                .ReadStoredAsync<MapRulesConfiguration>(PersistenceContextProvider, typeof(MapRulesPlugIn)).ConfigureAwait(true);
            var (bonusExists, bonusActive, bonusSaved) = await PlugInSettings
                .ReadStoredAsync<BonusEventsConfiguration>(PersistenceContextProvider, typeof(BonusEventsPlugIn)).ConfigureAwait(true);
            var (combatExists, combatActive, combatSaved) = await PlugInSettings
                .ReadStoredAsync<CombatLimitsConfiguration>(PersistenceContextProvider, typeof(CombatLimitsPlugIn)).ConfigureAwait(true);
            var (monsterAiExists, monsterAiActive, monsterAiSaved) = await PlugInSettings
                .ReadStoredAsync<MonsterAiConfiguration>(PersistenceContextProvider, typeof(MonsterAiPlugIn)).ConfigureAwait(true);
            // A null saved configuration falls back to the type's defaults. Cloning keeps the
            // page's edits off whatever object was read.
            _mapConfig = CloneConfig(mapSaved ?? new MapRulesConfiguration());
            // A stored row marked inactive overrides the Enabled value in its JSON. For example, a
            // configuration saved with Enabled true but an inactive plugin row loads with the
            // checkbox cleared. A missing row keeps the configuration's own Enabled value.
            if (mapExists && !mapActive)
               _mapConfig.Enabled = false;
            _bonusConfig = CloneConfig(bonusSaved ?? new BonusEventsConfiguration());
            if (bonusExists && !bonusActive)
               _bonusConfig.Enabled = false;
            _combatConfig = CloneConfig(combatSaved ?? new CombatLimitsConfiguration());
            if (combatExists && !combatActive)
                  _combatConfig.Enabled = false;
            // Monster AI keeps its active flag separate from the configuration. With no stored row
            // it counts as active; otherwise the stored flag is used as it is.
            _monsterAiConfig = CloneConfig(monsterAiSaved ?? new MonsterAiConfiguration());
            _monsterAiActive = !monsterAiExists || monsterAiActive;
        }
        catch (Exception ex)
        {
            // The error is logged and shown as a toast rather than rethrown, and the working
            // copies keep whatever values they held before.
            Logger.LogError(ex, "Error loading gameplay rules.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared on success and failure alike, so the cards appear even after a failed load.
            _isLoading = false;
        }
    }

    /// <summary>Adds a new empty per-map rule row.</summary>
    private void AddMapRule()
        => _mapConfig.Rules.Add(new MapRuleEntry { MapNumber = 0, MapName = "Lorencia" });
    /// <summary>Adds a new scheduled bonus event row with safe defaults.</summary>
    private void AddBonusEvent()
        => _bonusConfig.Events.Add(new BonusEventEntry { StartTimeSydney = "20:00", DurationMinutes = 60, ExpBonusPercent = 50 });

    /// <summary>Loads the standard Season 6 happy hour schedule (1.5x EXP, +15% drop) in Sydney time.</summary> 
    private void ApplySeason6BonusWindows()
    {
        // Turns the feature and chat announcements on, then replaces every existing row with four
        // 120-minute windows six hours apart. Together they cover 4 × 120 = 480 of the day's 1440
        // minutes. Nothing is stored until the bonus card's Save button is clicked.
        _bonusConfig.Enabled = true;
        _bonusConfig.AnnounceInChat = true;
        // Clearing first means loading the preset twice still leaves exactly four rows, not eight.
        _bonusConfig.Events.Clear();
        foreach (var time in new[] { "02:00", "08:00", "14:00", "20:00" })
        {
            _bonusConfig.Events.Add(new BonusEventEntry
            {
                NameEn = "Season 6 Bonus Event",
                NameVi = "Giờ Vàng Season 6",
                StartTimeSydney = time,
                DurationMinutes = 120,
                ExpBonusPercent = 50,
                ItemDropBonusPercent = 15,
                ZenDropBonusPercent = 0,
                Enabled = true
            });
        }
    }    

    /// <summary>
    /// Map rules, bonus events and combat limits pass their configuration's Enabled value as the
    /// desired active state. Unchecking Enabled and saving therefore also deactivates the plugin
    /// itself.
    /// </summary>
    private Task SaveMapRulesAsync()
        => SavePlugInAsync(typeof(MapRulesPlugIn), _mapConfig, _mapConfig.Enabled, L("Saved per-map rules.", "Đã lưu luật bản đồ."));

    private Task SaveBonusEventsAsync()
        => SavePlugInAsync(typeof(BonusEventsPlugIn), _bonusConfig, _bonusConfig.Enabled, L("Saved bonus event schedule.", "Đã lưu lịch Giờ vàng."));

    private Task SaveCombatLimitsAsync()
        => SavePlugInAsync(typeof(CombatLimitsPlugIn), _combatConfig, _combatConfig.Enabled, L("Saved combat damage limits.", "Đã lưu giới hạn chiến đấu."));

    /// <summary>
    /// Monster AI passes the separate _monsterAiActive field instead, since its card binds the
    /// checkbox there.
    /// </summary>
    private Task SaveMonsterAiAsync()
        => SavePlugInAsync(typeof(MonsterAiPlugIn), _monsterAiConfig, _monsterAiActive, L("Saved monster AI rules.", "Đã lưu quy tắc AI quái vật."));

    /// <summary>
    /// Runs the replace, its optional confirmation, the active-flag check and the reload, in that
    /// order. An exception at any step skips the remaining steps, including the success toast and
    /// the reload, and leaves the edited working copy on screen.
    /// </summary>
    private async Task SavePlugInAsync<T>(Type plugInType, T cfg, bool isActive, string successMessage) where T : class
    {
        _isSaving = true;
        try
        {
            // The plugin type's GUID identifies the plugin to both write operations.
            var typeId = plugInType.GUID;
            // SetConfiguration serializes the configuration into CustomConfiguration; if that ends
            // up null, the empty JSON object "{}" is sent instead.
            var mutation = new PlugInConfiguration();
            mutation.SetConfiguration(cfg);
            var json = mutation.CustomConfiguration ?? "{}";
            // The first call goes out without confirmation. If the response carries a
            // confirmationToken, the same replace is sent again with the confirm flag and that
            // token; otherwise the code moves on without a second call.
            var confirm = await PluginOperations.ReplaceFromPanelAsync(typeId, cfg!, json).ConfigureAwait(true);
            var confirmationToken = confirm["confirmationToken"]?.GetValue<string>();
            if (confirmationToken is not null)
                await PluginOperations.ReplaceFromPanelAsync(typeId, cfg!, json, true, confirmationToken: confirmationToken).ConfigureAwait(true);
            // The active flag is read from storage after the replace, not taken from the earlier
            // load, so the comparison uses the current stored state. SetActiveAsync runs only when
            // the two differ, for example stored true and checkbox false.
            var (_, actualActive, _) = await PlugInSettings.ReadStoredAsync<T>(PersistenceContextProvider, plugInType).ConfigureAwait(true);
            if (actualActive != isActive)
            {
                // Uses the same two-step pattern as the replace: a token in the first response
                // triggers a confirmed second call.
                var activeConfirm = await PluginOperations.SetActiveAsync(typeId, isActive).ConfigureAwait(true);
                var activeInputToken = activeConfirm["confirmationToken"]?.GetValue<string>();
                if (activeInputToken is not null)
                    await PluginOperations.SetActiveAsync(typeId, isActive, true, confirmationToken: activeInputToken).ConfigureAwait(true);
            }
            ToastService.ShowSuccess(successMessage);
            // Reloading replaces all four working copies with stored values. Unsaved edits in the
            // other cards are therefore discarded by this save, and the saved card shows what was
            // actually stored.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed saving gameplay rules configuration.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            // Cleared on every path so the Save buttons become usable again.
            _isSaving = false;
        }
    }

    /// <summary>Renders the per-map rules card.</summary>
    private void RenderMapRules(RenderTreeBuilder builder, int sequence)
    {
        // OpenRegion gives the card its own sequence-number space starting at 0, so these literals
        // cannot clash with the page's or another card's.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "gr-map-card");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex justify-content-between align-items-center mb-2");
        AddHeading(builder, 7, L("1. Per-map rules", "1. Luật theo từng bản đồ"));
        // The Enabled checkbox sits in the header row beside the title. Its value becomes the
        // plugin's active flag when the card is saved.
        AddFormCheck(builder, 8, "gr-map-enabled", _mapConfig.Enabled, v => _mapConfig.Enabled = v,
            L("Enable per-map PvP, PK penalty, EXP, item drop, and zen drop rules", "Bật ghi đè luật PvP, PK, EXP và rớt đồ theo bản đồ"),
            L("Enabled", "Bật luật bản đồ"));
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "table-responsive mb-2");
        builder.OpenElement(11, "table");
        builder.AddAttribute(12, "class", "table table-sm align-middle mb-0");
        builder.AddAttribute(13, "id", "gr-map-table");
        AddHeaderRow(builder, 14,
            L("Map #", "Mã bản đồ"),
            L("Name", "Tên"),
            L("PvP", "PvP"),
            L("PK penalty", "Tội PK"),
            L("EXP %", "EXP %"),
            L("Item drop %", "Rớt đồ %"),
            L("Zen drop %", "Rớt Zen %"));
        builder.OpenElement(15, "tbody");
        // Every row reuses sequence numbers 16 to 31, and rows carry no key. After a delete, the
        // diff matches rows by position and re-renders the remaining rows with their shifted
        // values.
        for (var i = 0; i < _mapConfig.Rules.Count; i++)
        {
            // Copies the loop counter because a C# for loop has one shared variable. A lambda
            // capturing i would see its final value, so with three rows every delete button would
            // call RemoveAt(3) and throw.
            var idx = i;
            var rule = _mapConfig.Rules[idx];
            builder.OpenElement(16, "tr");
            builder.OpenElement(17, "td");
            // Each setter writes straight into the row object inside the working list.
            // SavePlugInAsync serializes the list exactly as it stands.
            AddNumberInput(builder, 18, null, rule.MapNumber, v => rule.MapNumber = v);
            builder.CloseElement();
            builder.OpenElement(19, "td");
            // The placeholder matches the name AddMapRule gives a new row.
            AddTextInput(builder, 20, rule.MapName, v => rule.MapName = v, "Lorencia");
            builder.CloseElement();
            builder.OpenElement(21, "td");
            AddCheckBox(builder, 22, null, rule.PvpEnabled, v => rule.PvpEnabled = v);
            builder.CloseElement();
            builder.OpenElement(23, "td");
            AddCheckBox(builder, 24, null, rule.PkPenaltyEnabled, v => rule.PkPenaltyEnabled = v);
            builder.CloseElement();
            builder.OpenElement(25, "td");
            AddNumberInput(builder, 26, null, rule.ExpBonusPercent, v => rule.ExpBonusPercent = v);
            builder.CloseElement();
            builder.OpenElement(27, "td");
            AddNumberInput(builder, 28, null, rule.ItemDropBonusPercent, v => rule.ItemDropBonusPercent = v);
            builder.CloseElement();
            builder.OpenElement(29, "td");
            AddNumberInput(builder, 30, null, rule.ZenDropBonusPercent, v => rule.ZenDropBonusPercent = v);
            builder.CloseElement();
            // Removes by the captured index. The list shrinks immediately, and the next render
            // rebuilds the table from it.
            AddDeleteCell(builder, 31, () => _mapConfig.Rules.RemoveAt(idx));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "d-flex gap-2");
        AddButton(builder, 34, "btn btn-sm btn-outline-secondary", "gr-map-add",
            L("Add a new map rule", "Thêm luật bản đồ mới"),
            EventCallback.Factory.Create<MouseEventArgs>(this, AddMapRule),
            L("+ Add map rule", "+ Thêm bản đồ"));
        // Saving in any card disables all four Save buttons, since they share _isSaving.
        AddButton(builder, 35, "btn btn-sm btn-primary", "gr-map-save",
            Resources.PageHelpHintSave,
            EventCallback.Factory.Create<MouseEventArgs>(this, SaveMapRulesAsync),
            L("Save map rules", "Lưu luật bản đồ"),
            _isSaving);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Renders the scheduled bonus events card.</summary>
    private void RenderBonusEvents(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mb-3");
        builder.AddAttribute(2, "id", "gr-bonus-card");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex justify-content-between align-items-center mb-2 flex-wrap gap-2");
        AddHeading(builder, 7, L("2. Scheduled bonus events (Sydney time)", "2. Giờ vàng sự kiện (Giờ Sydney)"));
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex gap-3");
        AddFormCheck(builder, 10, "gr-bonus-enabled", _bonusConfig.Enabled, v => _bonusConfig.Enabled = v,
            L("Enable scheduled bonus events", "Bật sự kiện Giờ vàng"),
            L("Enabled", "Bật Giờ vàng"));
        // Chat announcements are stored inside the bonus configuration and never change the
        // plugin's active flag; only Enabled does.
        AddFormCheck(builder, 11, "gr-bonus-chat", _bonusConfig.AnnounceInChat, v => _bonusConfig.AnnounceInChat = v,
            L("Announce event start and end in EN/VI chat", "Thông báo chat EN/VI khi bắt đầu và kết thúc"),
            L("Chat announcements", "Thông báo chat"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "table-responsive mb-2");
        builder.OpenElement(14, "table");
        builder.AddAttribute(15, "class", "table table-sm align-middle mb-0");
        builder.AddAttribute(16, "id", "gr-bonus-table");
        // Nine captions plus the blank column AddHeaderRow appends give ten columns. That matches
        // the nine data cells and the delete cell in each row.
        AddHeaderRow(builder, 17,
            L("Title EN", "Tên EN"),
            L("Title VI", "Tên VI"),
            L("Map # (blank=all)", "Bản đồ (trống=tất cả)"),
            L("Start (Sydney HH:mm)", "Bắt đầu (Sydney)"),
            L("Mins", "Phút"),
            L("EXP %", "EXP %"),
            L("Item %", "Đồ %"),
            L("Zen %", "Zen %"),
            L("Status (Sydney)", "Trạng thái"));
        builder.OpenElement(18, "tbody");
        for (var i = 0; i < _bonusConfig.Events.Count; i++)
        {
            var idx = i;
            var ev = _bonusConfig.Events[idx];
            // Status is computed at render time from the row's current, possibly unsaved, values.
            // It only changes when something else causes a re-render.
            var isActiveNow = BonusEventsPlugIn.IsWindowActive(ev, DateTime.UtcNow, null, null);
            builder.OpenElement(19, "tr");
            builder.OpenElement(20, "td");
            AddTextInput(builder, 21, ev.NameEn, v => ev.NameEn = v);
            builder.CloseElement();
            builder.OpenElement(22, "td");
            AddTextInput(builder, 23, ev.NameVi, v => ev.NameVi = v);
            builder.CloseElement();
            builder.OpenElement(24, "td");
            AddNumberInput(builder, 25, null, ev.MapNumber, v => ev.MapNumber = v);
            builder.CloseElement();
            builder.OpenElement(26, "td");
            AddTextInput(builder, 27, ev.StartTimeSydney, v => ev.StartTimeSydney = v, "20:00");
            builder.CloseElement();
            builder.OpenElement(28, "td");
            AddNumberInput(builder, 29, null, ev.DurationMinutes, v => ev.DurationMinutes = v);
            builder.CloseElement();
            builder.OpenElement(30, "td");
            AddNumberInput(builder, 31, null, ev.ExpBonusPercent, v => ev.ExpBonusPercent = v);
            builder.CloseElement();
            builder.OpenElement(32, "td");
            AddNumberInput(builder, 33, null, ev.ItemDropBonusPercent, v => ev.ItemDropBonusPercent = v);
            builder.CloseElement();
            builder.OpenElement(34, "td");
            AddNumberInput(builder, 35, null, ev.ZenDropBonusPercent, v => ev.ZenDropBonusPercent = v);
            builder.CloseElement();
            builder.OpenElement(36, "td");
            builder.AddAttribute(37, "class", "small text-nowrap");
            // An active row shows a badge. Otherwise the next start from NextStartUtc is shown in
            // Sydney time, and if that returns null the status cell stays empty.
            if (isActiveNow)
            {
                builder.OpenElement(38, "span");
                builder.AddAttribute(39, "class", "badge bg-success");
                builder.AddContent(40, L("Active now", "Đang diễn ra"));
                builder.CloseElement();
            }
            else if (BonusEventsPlugIn.NextStartUtc(ev, DateTime.UtcNow, null) is { } nextStart)
            {
                builder.OpenElement(41, "span");
                builder.AddContent(42, SydneyTime(nextStart));
                builder.CloseElement();
            }

            builder.CloseElement();
            AddDeleteCell(builder, 43, () => _bonusConfig.Events.RemoveAt(idx));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "d-flex gap-2");
        AddButton(builder, 46, "btn btn-sm btn-outline-secondary", "gr-bonus-add",
            L("Add a scheduled bonus event", "Thêm khung giờ vàng mới"),
            EventCallback.Factory.Create<MouseEventArgs>(this, AddBonusEvent),
            L("+ Add bonus event", "+ Thêm giờ vàng"));
        // Loads the preset into the working copy only; the tooltip lists the four start times it
        // uses.
        AddButton(builder, 47, "btn btn-sm btn-outline-secondary", "gr-bonus-s6",
            L("Load the 4 Season 6 server suite bonus windows (02:00, 08:00, 14:00, 20:00, 1.5x EXP, +15% Drop).", "Nạp 4 khung giờ vàng chuẩn Season 6 (02:00, 08:00, 14:00, 20:00, 1.5x EXP, +15% Rớt đồ)."),
            EventCallback.Factory.Create<MouseEventArgs>(this, ApplySeason6BonusWindows),
            L("Load S6 defaults", "Nạp mặc định S6"));
        AddButton(builder, 48, "btn btn-sm btn-primary", "gr-bonus-save",
            Resources.PageHelpHintSave,
            EventCallback.Factory.Create<MouseEventArgs>(this, SaveBonusEventsAsync),
            L("Save bonus events", "Lưu giờ vàng"),
            _isSaving);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Renders the combat damage limits card.</summary>
    private void RenderCombatLimits(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card");
        builder.AddAttribute(2, "id", "gr-combat-card");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex justify-content-between align-items-center mb-2");
        AddHeading(builder, 7, L("3. Combat damage limits", "3. Giới hạn sát thương chiến đấu"));
        AddFormCheck(builder, 8, "gr-combat-enabled", _combatConfig.Enabled, v => _combatConfig.Enabled = v,
            L("Enable damage cap and PvP/Siege damage reductions", "Bật giới hạn sát thương và giảm sát thương PvP/Công Thành"),
            L("Enabled", "Bật giới hạn"));
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row g-2 mb-3");
        // Min and max reach the browser only as input attributes, and this page does not clamp
        // typed values before saving. Max damage has no upper limit, and 0 means unlimited, as its
        // label says.
        AddNumberField(builder, 11, "col-md-4", "gr-max-dmg",
            L("Maximum damage per hit (0 = unlimited)", "Sát thương tối đa mỗi đòn (0 = không giới hạn)"),
            L("Max damage per hit", "Sát thương tối đa / đòn"),
            _combatConfig.MaxDamagePerHit, v => _combatConfig.MaxDamagePerHit = v, "0", null);
        AddNumberField(builder, 12, "col-md-4", "gr-pvp-red",
            L("Percentage reduction applied to player-vs-player hits (0..95)", "Phần trăm giảm sát thương PvP (0..95)"),
            L("PvP damage reduction (%)", "Giảm sát thương PvP (%)"),
            _combatConfig.PvpDamageReductionPercent, v => _combatConfig.PvpDamageReductionPercent = v, "0", "95");
        AddNumberField(builder, 13, "col-md-4", "gr-cs-red",
            L("Percentage reduction applied in Castle Siege / Valley of Loren (0..95)", "Phần trăm giảm sát thương Công Thành (0..95)"),
            L("Castle Siege reduction (%)", "Giảm sát thương Công Thành (%)"),
            _combatConfig.CastleSiegeDamageReductionPercent, v => _combatConfig.CastleSiegeDamageReductionPercent = v, "0", "95");
        builder.CloseElement();

        AddButton(builder, 14, "btn btn-sm btn-primary", "gr-combat-save",
            Resources.PageHelpHintSave,
            EventCallback.Factory.Create<MouseEventArgs>(this, SaveCombatLimitsAsync),
            L("Save combat limits", "Lưu giới hạn chiến đấu"),
            _isSaving);

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Renders the monster AI card.</summary>
    private void RenderMonsterAi(RenderTreeBuilder builder, int sequence)
    {
        // This card's Enabled checkbox binds to _monsterAiActive rather than a configuration
        // property, and it passes no tooltip.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card mt-3");
        builder.AddAttribute(2, "id", "gr-monster-ai-card");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex justify-content-between align-items-center mb-2");
        AddHeading(builder, 7, L("4. Monster chase, leash & heal", "4. Quái đuổi theo, quay về bãi & hồi máu"));
        AddFormCheck(builder, 8, "gr-mob-active", _monsterAiActive, v => _monsterAiActive = v,
            null,
            L("Enabled", "Bật"));
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "row g-2 mb-3");
        AddCheckColumn(builder, 11, "gr-mob-chase", _monsterAiConfig.ChaseAttacker, v => _monsterAiConfig.ChaseAttacker = v,
            L("Monsters chase players who hit them from outside view range.", "Quái đuổi theo người chơi đánh nó từ ngoài tầm nhìn."),
            L("Chase attacker", "Đuổi người đánh"));
        AddCheckColumn(builder, 12, "gr-mob-leash", _monsterAiConfig.LeashToSpawnArea, v => _monsterAiConfig.LeashToSpawnArea = v,
            L("Monsters drop target and walk home if pulled out of their spawn area.", "Quái bỏ mục tiêu và quay về bãi nếu bị kéo ra quá xa."),
            L("Leash to spawn area", "Quay về bãi khi kéo xa"));
        AddCheckColumn(builder, 13, "gr-mob-heal", _monsterAiConfig.HealToFullOnLeash, v => _monsterAiConfig.HealToFullOnLeash = v,
            L("Monsters heal to full HP when leashing home.", "Quái hồi đầy máu khi quay về bãi."),
            L("Heal to full on leash", "Hồi đầy máu khi về bãi"));
        // The number field shares the row with the checkbox columns. With three col-md-3 columns
        // before it, the first line fills at four columns and the last two checks wrap.
        AddNumberField(builder, 14, "col-md-3", "gr-mob-leash-extra",
            L("Extra tiles beyond MoveRange before leashing home (0..30).", "Số ô cộng thêm ngoài tầm di chuyển trước khi quay về bãi (0..30)."),
            L("Leash extra range", "Phạm vi kéo thêm"),
            _monsterAiConfig.LeashExtraRange, v => _monsterAiConfig.LeashExtraRange = v, "0", "30");
        AddCheckColumn(builder, 15, "gr-mob-exp-split", _monsterAiConfig.SplitExpByDamage, v => _monsterAiConfig.SplitExpByDamage = v,
            L("Split monster kill EXP by the share of damage each player or party dealt.", "Chia EXP quái vật theo tỉ lệ sát thương mỗi người chơi hoặc tổ đội gây ra."),
            L("Split EXP by damage", "Chia EXP theo sát thương"));
        AddCheckColumn(builder, 16, "gr-mob-top-drop", _monsterAiConfig.DropToTopDamageDealer, v => _monsterAiConfig.DropToTopDamageDealer = v,
            L("Assign the monster's item drop to the top damage dealer instead of the last hitter.", "Trao quyền nhặt vật phẩm rơi cho người gây sát thương cao nhất thay vì người kết liễu."),
            L("Drop to top damage dealer", "Rớt đồ cho top sát thương"));
        builder.CloseElement();

        AddButton(builder, 17, "btn btn-sm btn-primary", "gr-monster-ai-save",
            Resources.PageHelpHintSave,
            EventCallback.Factory.Create<MouseEventArgs>(this, SaveMonsterAiAsync),
            L("Save monster AI rules", "Lưu quy tắc AI quái"),
            _isSaving);

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a card heading.</summary>
    private static void AddHeading(RenderTreeBuilder builder, int sequence, string text)
    {
        // Helpers open a region too, so their 0-based literals stay local and each helper call
        // costs its caller one sequence number.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "h2");
        builder.AddAttribute(1, "class", "h5 mb-0");
        builder.AddContent(2, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a table header row followed by an empty column for the row actions.</summary>
    private static void AddHeaderRow(RenderTreeBuilder builder, int sequence, params string[] captions)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "thead");
        builder.OpenElement(1, "tr");
        // Every caption reuses sequences 2 and 3. This is possible only because the helper's
        // region isolates them.
        foreach (var caption in captions)
        {
            builder.OpenElement(2, "th");
            builder.AddContent(3, caption);
            builder.CloseElement();
        }

        // Blank header over the column that AddDeleteCell fills in each row.
        builder.OpenElement(4, "th");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a checkbox bound to a boolean value.</summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, string? id, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "class", "form-check-input");
        // The id is emitted only when given. Table cells pass null, while form checks pass an id
        // so their label's for attribute can target it.
        if (id is not null)
        {
            builder.AddAttribute(2, "id", id);
        }

        builder.AddAttribute(3, "type", "checkbox");
        // This is the manual form of a checkbox binding. The value is formatted for the checked
        // attribute, and the binder parses the change event back to a bool and calls setValue.
        // SetUpdatesAttributeName tells the renderer that the event updates checked, so the
        // browser state and the diff stay in step.
        builder.AddAttribute(4, "checked", BindConverter.FormatValue(value));
        builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a labelled checkbox inside a form-check container.</summary>
    private void AddFormCheck(RenderTreeBuilder builder, int sequence, string id, bool value, Action<bool> setValue, string? title, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-check");
        AddCheckBox(builder, 2, id, value, setValue);
        builder.OpenElement(3, "label");
        builder.AddAttribute(4, "class", "form-check-label");
        // The label's for points at the checkbox id, so clicking the text toggles the box. The
        // title becomes a tooltip only when supplied.
        builder.AddAttribute(5, "for", id);
        if (title is not null)
        {
            builder.AddAttribute(6, "title", title);
        }

        builder.AddContent(7, text);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a labelled checkbox in its own grid column.</summary>
    private void AddCheckColumn(RenderTreeBuilder builder, int sequence, string id, bool value, Action<bool> setValue, string title, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        // Wraps AddFormCheck in a quarter-width column on medium screens and up, vertically
        // centred with neighbouring fields.
        builder.AddAttribute(1, "class", "col-md-3 d-flex align-items-center");
        AddFormCheck(builder, 2, id, value, setValue, title, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a numeric input bound with the invariant culture.</summary>
    private void AddNumberInput<TValue>(RenderTreeBuilder builder, int sequence, string? id, TValue value, Action<TValue> setValue, string? min = null, string? max = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "class", "form-control form-control-sm");
        if (id is not null)
        {
            builder.AddAttribute(2, "id", id);
        }

        builder.AddAttribute(3, "type", "number");
        // Min and max are added only when provided; the map and bonus tables pass neither.
        if (min is not null)
        {
            builder.AddAttribute(4, "min", min);
        }

        if (max is not null)
        {
            builder.AddAttribute(5, "max", max);
        }

        // Formatting and parsing both use the invariant culture. A value therefore round-trips
        // with '.' as the decimal separator and no grouping, even when the UI culture is
        // Vietnamese.
        builder.AddAttribute(6, "value", BindConverter.FormatValue(value, CultureInfo.InvariantCulture));
        builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a labelled numeric input in its own grid column.</summary>
    private void AddNumberField(RenderTreeBuilder builder, int sequence, string columnClass, string id, string title, string text, int value, Action<int> setValue, string min, string? max)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", columnClass);
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "form-label");
        builder.AddAttribute(4, "for", id);
        builder.AddAttribute(5, "title", title);
        builder.AddContent(6, text);
        builder.CloseElement();
        // The inner input receives the id the label points at. AddNumberField always passes a
        // minimum, and a maximum only when one is given.
        AddNumberInput(builder, 7, id, value, setValue, min, max);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a text input bound to a string value.</summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string? value, Action<string?> setValue, string? placeholder = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "class", "form-control form-control-sm");
        if (placeholder is not null)
        {
            builder.AddAttribute(2, "placeholder", placeholder);
        }

        // Same manual binding as the checkbox, on the value attribute with the change event. The
        // setter therefore runs when the field is committed, on blur or Enter, not on each
        // keystroke.
        builder.AddAttribute(3, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds a table cell with a button that removes the row.</summary>
    private void AddDeleteCell(RenderTreeBuilder builder, int sequence, Action remove)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.OpenElement(1, "button");
        builder.AddAttribute(2, "type", "button");
        builder.AddAttribute(3, "class", "btn btn-sm btn-outline-danger");
        // The remove action runs through an EventCallback bound to this component, so the page
        // re-renders after the row is gone.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, remove));
        builder.AddAttribute(5, "title", Resources.PageHelpHintDelete);
        builder.AddContent(6, "×");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>Adds an action button.</summary>
    private static void AddButton(RenderTreeBuilder builder, int sequence, string cssClass, string id, string title, EventCallback<MouseEventArgs> onClick, string text, bool disabled = false)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", cssClass);
        builder.AddAttribute(3, "id", id);
        // Blazor leaves out a boolean attribute whose value is false, so disabled appears in the
        // markup only while it is true.
        builder.AddAttribute(4, "disabled", disabled);
        builder.AddAttribute(5, "onclick", onClick);
        builder.AddAttribute(6, "title", title);
        builder.AddContent(7, text);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
